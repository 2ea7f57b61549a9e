/*
 * Plain data that pairs an index with an equipped unit.
 */
using UnityEngine;

public class TowerInfo {

    public int idx;

    public EquipedUnit equipUnit;
}
