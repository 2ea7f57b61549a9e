/*
 * Uses the halo buff skill unchanged and adds nothing of its own.
 */
using UnityEngine;

public class SB03 : HaloSkill
{
}
