/*
 * An Npc subtype with no members, so it keeps all base behaviour.
 */
using UnityEngine;

public class Doudlie : Npc
{

}
