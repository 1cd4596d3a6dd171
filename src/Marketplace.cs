/*
 * Buildable subclass that adds no members; all of its behaviour is inherited.
 */
using UnityEngine;

public class Marketplace : Buildable
{
}
