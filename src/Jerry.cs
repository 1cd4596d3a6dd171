/*
 * Declares an NPC that keeps all the behaviour inherited from Npc unchanged.
 */
using UnityEngine;
using Cysharp.Threading.Tasks;

public class Jerry : Npc
{
}
