/*
 * Records notes passed to AddNote and solves the riddle when the last four are 0, -3, 4, 5.
 * Solving stops the magnetic field's emission, hides the clue, sets talia's dialogue block to
 * "solvedRiddle" and turns the field off 1.5 seconds later. Start hides the field and the clue
 * once the mountain heart has been collected.
 */
using Cysharp.Threading.Tasks;
using System.Collections.Generic;
using UnityEngine;

public class MountainHeartRiddle : MonoBehaviour
{
    public GameObject magneticfield;
    public GameObject mountainHeartRiddleClue;
    public MountainHeart mountainHeart;
    public Talia talia;
    public AudioSource solvedAudio;

    private List<int> sequence = new List<int>();

    void Start()
    {
        magneticfield.SetActive(!mountainHeart.state.collected);
        mountainHeartRiddleClue.SetActive(!mountainHeart.state.collected);
    }

    /// <summary>
    /// Returns at once unless the riddle is solved; the final step runs after the 1.5 second delay.
    /// </summary>
    public async UniTaskVoid AddNote(int note)
    {
        // Add note on the end
        sequence.Add(note);

        // Remove first note is above count
        if (sequence.Count > 16)
        {
            // Only the 16 most recent notes are kept.
            sequence.RemoveAt(0);
        }

        // is array synced?
        string seq = string.Join(",", sequence);

        // Matching works on the comma-joined text, so the notes 2, 0, -3, 4, 5 give "2,0,-3,4,5",
        // which matches.
        if (seq.EndsWith("0,-3,4,5"))
        {
            ParticleSystem.EmissionModule emissionModule = magneticfield.GetComponent<ParticleSystem>().emission;
            emissionModule.rateOverTime = 0;

            mountainHeartRiddleClue.SetActive(false);

            talia.state.dialogueBlock = "solvedRiddle";

            solvedAudio.Play();

            await UniTask.Delay(1500);

            magneticfield.SetActive(false);
        }
    }
}
