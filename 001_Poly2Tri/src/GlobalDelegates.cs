/*
 * Declares a parameterless void callback type and shared enums; members without explicit values
 * count on from the previous one, so Scene is 1.
 */
using UnityEngine;

public delegate void OnEndCallback();


public enum AsyncLoadingType
{
	Res = 0,    //异步加载Res资源 
	Scene,      //异步加载场景
	UIScene,    //异步预备加载场景中的UI资源
}



public enum PreSoundStateChange
{
	STATECHANGE_STOP = 0,
	STATECHANGE_PAUSE = 1,
}

public enum AI_MOVE_TYPE
{
	AI_MOVE_SIMPLE = 1,
	AI_MOVE_SHIELD = 2,
	AI_MOVE_ESCAPE = 3,

};

public enum AI_MOVE_DEFINE
{
	SHIELD_MAX_ROW = 50,
	SIDE_PATH_FIRST_INDEX = 7,
}
