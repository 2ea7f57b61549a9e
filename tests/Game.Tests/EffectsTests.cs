/*
 * Builds a scene by hand and runs frames through its scripts: a main camera with the
 * color-correction and camera-scale scripts, a weather root with two children, a sprite with
 * texture, alpha and timed-death scripts, and a missile. The checks share one frame clock, so
 * their order matters: scale, shake, weather, fade, then the sprite and missile destroying
 * themselves.
 */
using UnityEngine;
using Xunit;

/// <summary>The camera and effect scripts the art carries, on objects as the scenes hold them.</summary>
public class EffectsTests
{
    [Fact]
    public void CameraAndEffectScriptsRunOnTheStandIn()
    {
        // The login screen: no battle camera is the main camera.
        Login.Open();
        // Tagged so that Camera.main and other main-camera lookups find this camera.
        GameObject view = new GameObject("EffectsCamera");
        view.tag = "MainCamera";
        Camera camera = view.AddComponent<Camera>();
        ColorCorrectionEffect colors = view.AddComponent<ColorCorrectionEffect>();
        colors.textureRamp = new Texture2D();
        view.AddComponent<CameraScale>();
        GameObject weather = new GameObject("Environment");
        new GameObject("Sunny").transform.parent = weather.transform;
        new GameObject("Rainy").transform.parent = weather.transform;
        Environment environment = weather.AddComponent<Environment>();
        GameObject sprite = new GameObject("Sprite");
        sprite.AddComponent<MeshRenderer>();
        sprite.AddComponent<AnimationScrollTexture>();
        sprite.AddComponent<AnimationSpriteSheet>();
        sprite.AddComponent<alpha_c>();
        // Before the destroyed-sprite check, the test has run 3 + 15 + 120 + 20 = 158 frames of
        // 1/30 s, about 5.27 s.
        sprite.AddComponent<DeadTime>().deadTime = 5;
        GameObject missile = new GameObject("Missile");
        missile.AddComponent<Script_missile>();
        try
        {
            // The scale script is expected to have shrunk one viewport side. The scalar must equal
            // the width when the width is under 1, otherwise the height.
            Assert.Equal(ScreenScale.Instance.Scalar, camera.rect.width < 1 ? camera.rect.width : camera.rect.height);
            ScreenScale.Instance.ChangeAllCamera();
            Assert.Equal(ScreenScale.Instance.Scalar, GameObject.Find("CameraUI").GetComponent<Camera>().orthographicSize);

            // Three frames must move the camera, and 18 frames in all (0.6 s) must bring it back
            // exactly to where it started.
            XUtil.ShakeCamera(0.3f, 10, 3);
            Vector3 still = view.transform.position;
            Game.Frames(3);
            Assert.NotEqual(still, view.transform.position);
            Game.Frames(15);
            Assert.Equal(still, view.transform.position);

            environment.ChangeWeather(WeatherType.Rainy);
            Assert.True(weather.transform.Find("Rainy").gameObject.activeSelf);
            Assert.False(weather.transform.Find("Sunny").gameObject.activeSelf);

            Material material = sprite.GetComponent<MeshRenderer>().material;
            Game.Frames(120);
            Assert.True(material.GetColor("_Color").a < 1);
            Assert.True(missile.transform.position.x != 0 || missile.transform.position.z != 0);
            Game.Frames(20);
            // Unity's equality reports destroyed objects as null.
            Assert.True(sprite == null);
            Game.Frames(30);
            Assert.True(missile == null);
            Assert.False(Game.Logged("ColorCorrectionEffect"));
        }
        finally
        {
            // The sprite and missile are left out because they have destroyed themselves by now.
            Object.Destroy(view);
            Object.Destroy(weather);
        }
    }
}
