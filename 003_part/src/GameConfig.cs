/*
 * Plain holder for three string fields holding addresses; no behaviour.
 */
using UnityEngine;

public class GameConfig
{
    public string mDataSvrAddr;
    public string mAndroidMiniAddr;
    public string mIosMiniAddr;
}
