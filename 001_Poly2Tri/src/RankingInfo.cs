/*
 * Plain record of one ranking row: rank, type id, hero experience, name and score.
 */
using UnityEngine;

public class RankingInfo {
    public RankingInfo() {}
    public int rank;
    public int typeid;
    public int heroExp;
    public string name;
    public int score;
}
