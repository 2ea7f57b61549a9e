using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// Helpers used across the game: four-character ids, star bits, time, effects, hit tests.
/// </summary>
public class XUtil
{
    /// <summary>
    /// A four-character id such as "UA01" or "BD10" packs its characters into one int, the first
    /// in the highest byte; any other string gives 0.
    /// </summary>
    public static int IDStrToInt(string id)
    {
        if (id == null || id.Length != 4)
        {
            return 0;
        }
        int value = 0;
        for (int i = 0; i < 4; i++)
        {
            if (id[i] > 0x7f)
            {
                return 0;
            }
            value = (value << 8) | id[i];
        }
        return value;
    }

    /// <summary>
    /// The four characters packed by IDStrToInt (0 gives four NUL characters).
    /// </summary>
    public static string IDIntToStr(int id)
    {
        char[] chars = new char[4];
        for (int i = 0; i < 4; i++)
        {
            chars[i] = (char)((id >> (24 - 8 * i)) & 0xff);
        }
        return new string(chars);
    }

    /// <summary>
    /// A unit's model carries the unit's id; one model serves every level of the unit.
    /// </summary>
    public static string UnitTypeIdToModelName(int typeId, int lv = 0)
    {
        return IDIntToStr(typeId);
    }

    /// <summary>
    /// The item's type from the item table; an id with no row is None.
    /// </summary>
    public static ItemType GetItemTypeByTypeID(int typeId)
    {
        ItemCfgProp cfg = DataMgr.ItemCfgs.GetCfg(typeId);
        if (cfg == null)
        {
            return ItemType.None;
        }
        return cfg.Get<ItemType>(ItemCfgPropType.iItemType);
    }

    /// <summary>
    /// Star i is bit i of the value.
    /// </summary>
    public static int AddStar(int value, int index)
    {
        return value | (1 << index);
    }

    public static bool HasStar(int value, int index)
    {
        return (value & (1 << index)) != 0;
    }

    /// <summary>
    /// An angle in radians brought into (-PI, PI].
    /// </summary>
    public static float AdjustDir(float angle)
    {
        while (angle > Mathf.PI)
        {
            angle -= 2 * Mathf.PI;
        }
        while (angle <= -Mathf.PI)
        {
            angle += 2 * Mathf.PI;
        }
        return angle;
    }

    /// <summary>
    /// Whether the point lies inside the polygon (even-odd rule on its edges).
    /// </summary>
    public static bool IsInPolygon(List<Vector2> polygon, Vector2 point)
    {
        bool inside = false;
        for (int i = 0, j = polygon.Count - 1; i < polygon.Count; j = i++)
        {
            Vector2 a = polygon[i];
            Vector2 b = polygon[j];
            if ((a.y > point.y) != (b.y > point.y)
                && point.x < (b.x - a.x) * (point.y - a.y) / (b.y - a.y) + a.x)
            {
                inside = !inside;
            }
        }
        return inside;
    }

    /// <summary>
    /// Depth-first search of the descendants for the first with the name.
    /// </summary>
    public static Transform GetChildByName(Transform parent, string name)
    {
        for (int i = 0; i < parent.childCount; i++)
        {
            Transform child = parent.GetChild(i);
            if (child.name == name)
            {
                return child;
            }
            Transform found = GetChildByName(child, name);
            if (found)
            {
                return found;
            }
        }
        return null;
    }

    /// <summary>
    /// One character a line, for labels written top to bottom.
    /// </summary>
    public static string StrToNewLine(string str)
    {
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < str.Length; i++)
        {
            if (i > 0)
            {
                sb.Append('\n');
            }
            sb.Append(str[i]);
        }
        return sb.ToString();
    }

    /// <summary>
    /// Seconds since 1970 as the local date and time.
    /// </summary>
    public static DateTime GetTime(long timeStamp)
    {
        return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(timeStamp).ToLocalTime();
    }

    /// <summary>
    /// This device's time in seconds since 1970.
    /// </summary>
    public static long GetTimeStamp()
    {
        return (long)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
    }

    /// <summary>
    /// Today's date on the server's clock (this device's time plus the offset from enter game).
    /// </summary>
    public static string GetServerDate()
    {
        long serverTime = GetTimeStamp() + DataMgr.PlayerSelf.Prop.Get<int>(PlayerPropType.timeDiff);
        return GetTime(serverTime).ToString("yyyy-MM-dd");
    }

    /// <summary>
    /// Queued for ErrorTipMgr, which shows one tip at a time; an empty tip is nothing to show.
    /// </summary>
    public static void ShowErrorTip(string tip)
    {
        if (string.IsNullOrEmpty(tip))
        {
            return;
        }
        ErrorTipMgr.PushErrorTip(tip);
    }

    /// <summary>
    /// A grey button's sprites have their red channel at zero.
    /// </summary>
    public static void SetUIButtonGray(Transform button, bool gray)
    {
        foreach (UISprite sprite in button.GetComponentsInChildren<UISprite>(true))
        {
            sprite.color = gray ? new Color(0, 0, 0, 1) : Color.white;
        }
    }

    /// <summary>
    /// An instance of the effect at the named bone of the object (the object itself when the
    /// bone is empty or missing), a child of it; with setLayer it takes the object's layer.
    /// </summary>
    public static GameObject AddEffect(GameObject parent, GameObject effect, string bone = "", bool setLayer = true)
    {
        if (!parent || !effect)
        {
            return null;
        }
        Transform at = parent.transform;
        if (!string.IsNullOrEmpty(bone))
        {
            Transform found = GetChildByName(parent.transform, bone);
            if (found)
            {
                at = found;
            }
        }
        GameObject go = (GameObject)InstanceCachePool.NewObject(effect, at.position, effect.transform.rotation);
        if (!go)
        {
            return null;
        }
        go.transform.parent = at;
        if (setLayer)
        {
            NGUITools.SetLayer(go, parent.layer);
        }
        return go;
    }

    /// <summary>
    /// AddEffect, and the effect goes back to the pool after deadTime seconds.
    /// </summary>
    public static GameObject AddEffectWithDeadTime(GameObject parent, GameObject effect, string bone, float deadTime, bool setLayer = true)
    {
        GameObject go = AddEffect(parent, effect, bone, setLayer);
        if (go)
        {
            DelayDestroy.Destroy(go, deadTime);
        }
        return go;
    }

    /// <summary>
    /// Moves the object under the object with the name.
    /// </summary>
    public static void AttackObject(GameObject go, string parentName)
    {
        GameObject parent = GameObject.Find(parentName);
        if (go && parent)
        {
            go.transform.parent = parent.transform;
        }
    }

    /// <summary>
    /// Shakes the main camera through its CameraShake.
    /// </summary>
    public static void ShakeCamera(float time, int frequence, float strength)
    {
        Camera cam = Camera.main;
        if (!cam)
        {
            return;
        }
        CameraShake shake = cam.GetComponent<CameraShake>();
        if (!shake)
        {
            shake = cam.gameObject.AddComponent<CameraShake>();
        }
        shake.ShakeCamera(time, frequence, strength);
    }

    /// <summary>
    /// Where the pointer's ray from the main camera meets the nearest collider on the layer;
    /// zero when it meets none.
    /// </summary>
    public static Vector3 GetHitPosition(string layerName)
    {
        Camera cam = Camera.main;
        if (!cam)
        {
            return Vector3.zero;
        }
        Ray ray = cam.ScreenPointToRay(Input.mousePosition);
        RaycastHit[] hits = Physics.RaycastAll(ray, 1000, LayerMask.GetMask(layerName));
        if (hits.Length == 0)
        {
            return Vector3.zero;
        }
        RaycastHit nearest = hits[0];
        foreach (RaycastHit hit in hits)
        {
            if (hit.distance < nearest.distance)
            {
                nearest = hit;
            }
        }
        return nearest.point;
    }

    /// <summary>
    /// Whether the pointer is over a collider of the game's UI (the MyUI layer).
    /// </summary>
    public static bool IsHitOnGameUI()
    {
        Camera cam = UICamera.mainCamera;
        if (!cam)
        {
            return false;
        }
        Ray ray = cam.ScreenPointToRay(Input.mousePosition);
        return Physics.RaycastAll(ray, 100, LayerMask.GetMask("MyUI")).Length > 0;
    }

    /// <summary>
    /// Whether the pointer is over one of the background's colliders (the side bars).
    /// </summary>
    public static bool IsHitOnBackGround()
    {
        BackGround bg = BackGround.Instance;
        if (!bg)
        {
            return false;
        }
        Camera cam = NGUITools.FindCameraForLayer(bg.gameObject.layer);
        if (!cam)
        {
            return false;
        }
        Ray ray = cam.ScreenPointToRay(Input.mousePosition);
        foreach (RaycastHit hit in Physics.RaycastAll(ray, 1000, 1 << bg.gameObject.layer))
        {
            for (Transform t = hit.transform; t != null; t = t.parent)
            {
                if (t == bg.transform)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Events of the model's clips from its Action row (frames at 30 a second): the hero's
    /// "attack_coming" clip calls OnAttackAnimationEvent("attack_coming") at iAtkFrameStart; the
    /// "attack" clip calls OnAttackEffect(1) and OnAttackEffect(2) at iAtkPoint1 and iAtkPoint2
    /// and OnAttackAnimationEvent("attack") at iAtkFrameEnd.
    /// </summary>
    public static void AddAnimEvent(GameObject model, int modelId)
    {
        ActionCfgProp cfg = DataMgr.ActionCfgs.GetCfg(modelId);
        Animation anim = model.GetComponent<Animation>();
        if (cfg == null || !anim)
        {
            return;
        }
        const float frameRate = 30.0f;
        AnimationClip coming = anim.GetClip("attack_coming");
        if (coming != null)
        {
            AddClipEvent(coming, "OnAttackAnimationEvent", cfg.Get<int>(ActionCfgPropType.iAtkFrameStart) / frameRate, "attack_coming", 0);
        }
        AnimationClip attack = anim.GetClip("attack");
        if (attack == null)
        {
            return;
        }
        for (int i = 0; i < 2; i++)
        {
            int frame = cfg.Get<int>(i == 0 ? ActionCfgPropType.iAtkPoint1 : ActionCfgPropType.iAtkPoint2);
            if (frame > 0)
            {
                AddClipEvent(attack, "OnAttackEffect", frame / frameRate, string.Empty, i + 1);
            }
        }
        AddClipEvent(attack, "OnAttackAnimationEvent", cfg.Get<int>(ActionCfgPropType.iAtkFrameEnd) / frameRate, "attack", 0);
    }

    static void AddClipEvent(AnimationClip clip, string function, float time, string param, int intParam)
    {
        AnimationEvent evt = new AnimationEvent();
        evt.functionName = function;
        evt.time = Mathf.Min(time, clip.length);
        evt.stringParameter = param;
        evt.intParameter = intParam;
        clip.AddEvent(evt);
    }
}
