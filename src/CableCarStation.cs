/*
 * Places two cable car cabins on their splines from one shared progress value and mirrors cabin 2,
 * so the cabins travel in opposite directions. Speed comes from how much progress changed since
 * the last frame. Progress is set from outside this class. Once the fixCableCar quest is complete,
 * StartRide runs an endless loop: close the doors, wait a second, trigger the station's Move
 * animation, wait for progress to reach the end for this direction, open the doors, wait ten
 * seconds and repeat. The working flag keeps a trigger entry from starting a second loop.
 */
using Cysharp.Threading.Tasks;
using SplineMesh;
using UnityEngine;
using static GameState;

public class CableCarStation : MonoBehaviour
{
    public GameState gameState;
    public Animator stationAnimator;

    public Spline cable1;
    public GameObject cable1Attach;
    public GameObject cabin1;
    public Animator cabin1Animator;

    public Spline cable2;
    public GameObject cable2Attach;
    public GameObject cabin2;
    public Animator cabin2Animator;

    public bool working = false;
    public float speed = 0f;
    public float progress = 0f;
    bool direction = false;

    float prevProgress = 0f;

    void Start()
    {
        if (Game.Instance.quest.isCompleted(Quest.Id.fixCableCar))
        {
            StartRide();
        }
    }

    void Update()
    {
        // Speed is positive when progress falls and negative when it rises. For example, a drop of
        // 0.0001 in a frame with deltaTime 0.02 and timeScale 1 gives 0.0001 * 10000 * 0.02 =
        // 0.02.
        speed = (prevProgress - progress) * 10000f * (Time.deltaTime * Time.timeScale);

        // Clamping makes exact 0 and 1 reachable when progress overshoots, which the exact
        // comparison in StartRide waits for.
        progress = Mathf.Clamp01(progress);

        // At the ends nothing is resampled; prevProgress still follows, so the speed drops to zero.
        if (progress != 0f && progress != 1f)
        {
            CurveSample p1 = cable1.GetSampleAtDistance(progress * cable1.Length);
            cabin1.transform.localPosition = p1.location + cable1.transform.localPosition;
            // The cable attachment is tilted about Z by the negated X euler angle of the sample's
            // rotation.
            var r1 = new Vector3(0f, 0f, -p1.Rotation.eulerAngles.x);
            cable1Attach.transform.eulerAngles = r1;

            // Cable 2 is sampled at the mirrored distance, so at progress 0.25 cabin 2 sits three
            // quarters of the way along its cable.
            CurveSample p2 = cable2.GetSampleAtDistance((1f - progress) * cable2.Length);
            cabin2.transform.localPosition = p2.location + cable2.transform.localPosition;
            var r2 = new Vector3(0f, 0f, -p2.Rotation.eulerAngles.x);
            cable2Attach.transform.eulerAngles = r2;
        }
        prevProgress = progress;
    }

    public void OnTriggerEnter()
    {
        if(working)
        {
            return;
        }

        if (Game.Instance.quest.isCompleted(Quest.Id.fixCableCar))
        {
            StartRide();
        }
    }

    public async UniTask StartRide()
    {
        working = true;
        // The direction flips on every call, so rides alternate between waiting for progress 1 and
        // progress 0, and the first ride waits for 1.
        direction = !direction;
        cabin1Animator.SetTrigger("Close");
        cabin2Animator.SetTrigger("Close");
        await UniTask.Delay(1000);
        stationAnimator.SetTrigger("Move");
        await UniTask.WaitUntil(() => progress == (direction ? 1 : 0));

        cabin1Animator.SetTrigger("Open");
        cabin2Animator.SetTrigger("Open");
        await UniTask.Delay(10000);
        // This call is not awaited, so each finished ride starts the next one while working stays
        // true.
        StartRide();
    }
}
