/*
 * Runs in edit mode as well as play mode. Each frame it projects m_obj onto the screen and scales
 * its widget size from UIRoot reference units to pixels. It then builds four bands around that
 * rectangle and moves and resizes the first four children of UI Root/Container to fill them,
 * leaving the target's area uncovered. Every four seconds it logs the target's screen position.
 */
using UnityEngine;

[ExecuteInEditMode]
public class blackZoneTest : MonoBehaviour {

    Camera m_uiCam;
    Transform m_mainWidget;
    public GameObject m_obj;

    private float m_timeLast = 4;

    void Awake()
    {
        m_uiCam = GameObject.Find("UI Root/Camera").camera;
        m_mainWidget = GameObject.Find("UI Root/Container").transform;
    }

	// Update is called once per frame
	void Update () {

        m_timeLast -= Time.deltaTime;

        if (null == m_obj)
        {
            return;
        }

        //计算UI摄像机的边框
        UIRoot uiRoot = GameObject.Find("UI Root").GetComponent<UIRoot>();
        Vector3 uiLeftFront = UICamera.mainCamera.ViewportToScreenPoint(new Vector3(0, 0, 0));
        Vector3 uiRightBack = UICamera.mainCamera.ViewportToScreenPoint(new Vector3(1, 1, 0));

        float scrWidth = uiRightBack.x - uiLeftFront.x;
        float scrHegit = uiRightBack.y - uiLeftFront.y;

        //当前UI的比例
        float nUIProportion = uiRightBack.y / uiRoot.activeHeight;

        //实际对比比例
        float widthProportion = Screen.width / (float)uiRoot.manualWidth;
        float heightProportion = Screen.height / (float)uiRoot.manualHeight;

        // Gives pixels per reference unit, measured on the camera viewport; for example, a
        // 1920-pixel-wide viewport with manualWidth 960 gives 2.
        widthProportion = scrWidth / uiRoot.manualWidth;
        heightProportion = scrHegit / uiRoot.manualHeight;

         Vector3 screenPos = m_uiCam.WorldToScreenPoint(m_obj.transform.position);
         if (m_timeLast <= 0)
         {
             m_timeLast = 4;
             Debug.LogError(m_obj.name + " pos: " + screenPos.x + "," + screenPos.y + "," + screenPos.z);
         }

         UIWidget uiWidget = m_obj.GetComponent<UIWidget>();
         Vector2 uiWidgetSize = Vector2.zero;
         if (uiWidget)
         {
             uiWidgetSize = uiWidget.localSize;
             uiWidgetSize.x *= widthProportion;
             uiWidgetSize.y *= heightProportion;
         }


         // Example: a target at (500,300) whose 100x50 widget scales by 2 to 200x100 gives top
         // 350, left 400, right 600 and bottom 250.
         float relativeTopY = screenPos.y + (uiWidgetSize.y / 2);
         float relativeLeftX = screenPos.x - (uiWidgetSize.x / 2);
         float relativeRightX = screenPos.x + (uiWidgetSize.x / 2);
         float relativeBottomY = screenPos.y - (uiWidgetSize.y / 2);

         // Each Rect's y is used as its top edge, with height extending downward. The bands go
         // top-left, left-bottom, bottom-right and right-top, and together they cover the screen
         // minus the target rectangle; the extra 0.5 makes neighbouring bands overlap. With a
         // 1920x1080 viewport the first band is (0,1080,600.5,730.5).
         Rect[] reactUIWidget = new Rect[4] {
                new Rect(uiLeftFront.x,
                             uiRightBack.y,
                             relativeRightX - uiLeftFront.x + 0.5f,
                             uiRightBack.y - relativeTopY + 0.5f),
                new Rect(uiLeftFront.x,
                                relativeTopY,
                                relativeLeftX - uiLeftFront.x + 0.5f,
                                relativeTopY - uiLeftFront.y + 0.5f),
                new Rect(relativeLeftX,
                                relativeBottomY,
                                uiRightBack.x - relativeLeftX + 0.5f,
                                relativeBottomY - uiLeftFront.y + 0.5f),
                new Rect(relativeRightX,
                                uiRightBack.y,
                                uiRightBack.x - relativeRightX + 0.5f,
                                uiRightBack.y - relativeBottomY + 0.5f)
            };

         for (int i = 0; i < 4; i++)
         {
             // m_mainWidget needs at least four children; child i takes band i.
             Transform childTransform = m_mainWidget.GetChild(i);
             // The center is xMin plus half the width and the top minus half the height, for
             // example (300.25, 714.75) for the first band.
             Vector3 targetScreenPos = new Vector3(
                 reactUIWidget[i].xMin + reactUIWidget[i].width / 2,
                 reactUIWidget[i].yMin - reactUIWidget[i].height / 2,
                 screenPos.z);

             childTransform.position = m_uiCam.ScreenToWorldPoint(targetScreenPos);

             UIWidget curWidget = childTransform.GetComponent<UIWidget>();
             if(curWidget)
             {
                 Vector2 curSize = new Vector2(reactUIWidget[i].width, reactUIWidget[i].height);
                 // Dividing by the proportions converts pixels back to UI units, so 600.5 pixels
                 // at 2 gives width 300 after truncation.
                 curWidget.width = (int)(curSize.x / widthProportion);
                 curWidget.height = (int)(curSize.y / heightProportion);
             }
         }

    }
}
