using UnityEngine;
using System.Collections;

/// <summary>
/// Common helpers: bit flags, layers, scene loading, save paths, grid units, vector math and interpolation.
/// </summary>
public static class Utils
{
    public enum LevelNames
    {
        MainMenu = 0,
        Main,
        LevelEditor
    }

    public enum Axis
    {
        X_Axis,
        Y_Axis,
        Z_Axis
    }

    public enum InterpolationStyle
    {
        Linear,
        Smooth_Step
    }

    // one grid cell is one unity unit
    public const float GridUnitSize = 1.0f;

    // the screen size that gui positions are authored for
    public const float ReferenceScreenWidth = 480.0f;
    public const float ReferenceScreenHeight = 320.0f;

    public static Vector3 RootScale = Vector3.one;

    /// <summary>
    /// True while the player is using the touch screen instead of a mouse.
    /// </summary>
    public static bool UsingTouchInput
    {
        get { return Input.touchCount > 0; }
    }

    #region Flags
    public static bool IsFlagOn(uint flags, uint flag)
    {
        return (flags & flag) == flag;
    }

    public static bool IsFlagOn(int flags, int flag)
    {
        return (flags & flag) == flag;
    }

    public static void TurnFlagOn(ref uint flags, uint flag)
    {
        flags |= flag;
    }

    public static void TurnFlagOn(ref int flags, int flag)
    {
        flags |= flag;
    }

    public static void TurnFlagOff(ref uint flags, uint flag)
    {
        flags &= ~flag;
    }

    public static void TurnFlagOff(ref int flags, int flag)
    {
        flags &= ~flag;
    }
    #endregion

    /// <summary>
    /// The layer mask of the named layer, for raycasts.
    /// </summary>
    public static int NameToShiftedLayer(string layerName)
    {
        return 1 << LayerMask.NameToLayer(layerName);
    }

    #region Scenes and paths
    public static void LoadLevel(LevelNames level)
    {
        Application.LoadLevel(level.ToString());
    }

    public static void ReLoadLevel()
    {
        Application.LoadLevel(Application.loadedLevelName);
    }

    /// <summary>
    /// Folder where the player's levels are saved and loaded from.
    /// </summary>
    public static string GetSaveLoadPath()
    {
        return Application.persistentDataPath;
    }

    /// <summary>
    /// Folder of the game's data, ending with a slash.
    /// </summary>
    public static string GetAppDataPath()
    {
        return Application.persistentDataPath + "/";
    }

    /// <summary>
    /// Path on disk of a file inside the project's Resources folder.
    /// </summary>
    public static string GetResourcePathTo(string resourcePath)
    {
        return Application.dataPath + "/Resources/" + resourcePath;
    }

    public static bool IsNullOrEmpty(string text)
    {
        return string.IsNullOrEmpty(text);
    }

    /// <summary>
    /// The theme (world) of a level's texture set, found by name; highlands when none matches.
    /// </summary>
    public static EpicDragonsStoreProductStock.Themes GetTheme(string textureSetName)
    {
        if (!string.IsNullOrEmpty(textureSetName))
        {
            string name = textureSetName.ToLower();
            for (int i = 0; i < (int)EpicDragonsStoreProductStock.Themes.NUM_THEMES; i++)
            {
                EpicDragonsStoreProductStock.Themes theme = (EpicDragonsStoreProductStock.Themes)i;
                if (name.StartsWith(theme.ToString().ToLower()))
                {
                    return theme;
                }
            }
        }
        return EpicDragonsStoreProductStock.Themes.highlands;
    }
    #endregion

    #region GameObjects
    public static void ForceTransformToDefaults(Transform transform)
    {
        transform.localPosition = Vector3.zero;
        transform.localRotation = Quaternion.identity;
        transform.localScale = Vector3.one;
    }

    /// <summary>
    /// Finds a direct child of the object by name.
    /// </summary>
    public static GameObject FindChild(GameObject parent, string name)
    {
        Transform child = parent.transform.FindChild(name);
        return child != null ? child.gameObject : null;
    }

    /// <summary>
    /// Finds a child of the object by name at any depth.
    /// </summary>
    public static GameObject FindChildDeep(GameObject parent, string name)
    {
        Transform parentTransform = parent.transform;
        for (int i = 0; i < parentTransform.childCount; i++)
        {
            Transform child = parentTransform.GetChild(i);
            if (child.name == name)
            {
                return child.gameObject;
            }

            GameObject found = FindChildDeep(child.gameObject, name);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }

    /// <summary>
    /// Fades a colour property of the object's material to the target colour.
    /// </summary>
    public static IEnumerator LerpColorOverTime(GameObject obj, Color targetColor, float fSeconds, string colorProperty)
    {
        Material material = obj.renderer.material;
        Color startColor = material.GetColor(colorProperty);
        float timePassed = 0;

        while (timePassed < fSeconds)
        {
            material.SetColor(colorProperty, Color.Lerp(startColor, targetColor, timePassed / fSeconds));
            timePassed += Time.deltaTime;
            yield return null;
        }
        material.SetColor(colorProperty, targetColor);
    }
    #endregion

    #region Units and positions
    public static float ConvertToGridUnits(float value)
    {
        return value * GridUnitSize;
    }

    /// <summary>
    /// Scales a gui rectangle authored for the reference screen to the current screen.
    /// </summary>
    public static Rect ConvertToScaledPos(float x, float y, float width, float height)
    {
        float scaleX = Screen.width / ReferenceScreenWidth;
        float scaleY = Screen.height / ReferenceScreenHeight;

        return new Rect(x * scaleX, y * scaleY, width * scaleX, height * scaleY);
    }

    /// <summary>
    /// Screen position of a world position, seen by the main camera.
    /// </summary>
    public static Vector3 Convert3DPosTo2D(Vector3 position, bool invertY)
    {
        Vector3 screenPos = Camera.main.WorldToScreenPoint(position);
        if (invertY)
        {
            screenPos.y = Screen.height - screenPos.y;
        }
        screenPos.z = 0;

        return screenPos;
    }

    /// <summary>
    /// Position in the orthographic (gui) camera's world of a world position seen by the 3d camera.
    /// </summary>
    public static Vector3 ConvertWorldPositionToOrthoPosition(Vector3 worldPosition, Camera camera3d, Camera orthoCamera)
    {
        Vector3 viewportPos = camera3d.WorldToViewportPoint(worldPosition);
        viewportPos.z = 0;

        return orthoCamera.ViewportToWorldPoint(viewportPos);
    }
    #endregion

    #region Vector math
    public static Vector3 LerpVector(Vector3 from, Vector3 to, float t)
    {
        return Vector3.Lerp(from, to, t);
    }

    /// <summary>
    /// Rotates the vector around one of the world axes.
    /// </summary>
    public static Vector3 RotateVector(Axis axis, float angle, Vector3 vec, bool bInDegrees)
    {
        float radians = bInDegrees ? angle * Mathf.PI / 180.0f : angle;
        float cos = Mathf.Cos(radians);
        float sin = Mathf.Sin(radians);
        Vector3 result = vec;

        switch (axis)
        {
            case Axis.X_Axis:
                result.y = vec.y * cos - vec.z * sin;
                result.z = vec.y * sin + vec.z * cos;
                break;
            case Axis.Y_Axis:
                result.x = vec.x * cos + vec.z * sin;
                result.z = -vec.x * sin + vec.z * cos;
                break;
            case Axis.Z_Axis:
                result.x = vec.x * cos - vec.y * sin;
                result.y = vec.x * sin + vec.y * cos;
                break;
        }

        return result;
    }

    /// <summary>
    /// Angle in degrees between two vectors.
    /// </summary>
    public static float AngleBetween(Vector3 from, Vector3 to)
    {
        float magnitudes = from.magnitude * to.magnitude;
        if (magnitudes == 0)
        {
            return 0;
        }

        float cos = Mathf.Clamp(Vector3.Dot(from, to) / magnitudes, -1.0f, 1.0f);
        return Mathf.Acos(cos) * 180.0f / Mathf.PI;
    }

    public static bool PointInSphere(Vector3 center, float radius, Vector3 point)
    {
        return (point - center).sqrMagnitude <= radius * radius;
    }

    public static bool PointInSphereIgnoreHeight(Vector3 center, float radius, Vector3 point)
    {
        point.y = center.y;
        return PointInSphere(center, radius, point);
    }

    /// <summary>
    /// Whether the point lies inside the circle on the ground plane.
    /// </summary>
    public static bool PointInCircle(Vector3 center, float radius, Vector3 point)
    {
        return PointInSphereIgnoreHeight(center, radius, point);
    }

    public static bool CloseEnoughToPos(Vector3 position, Vector3 otherPosition, float distance, bool useHeight)
    {
        if (!useHeight)
        {
            otherPosition.y = position.y;
        }
        return PointInSphere(position, distance, otherPosition);
    }

    /// <summary>
    /// Velocity of a projectile moving from one position to another at the given speed.
    /// </summary>
    public static Vector3 ShootAt(Vector3 from, Vector3 to, float speed)
    {
        Vector3 direction = to - from;
        direction.Normalize();
        return direction * speed;
    }

    public static float CalcTimeToReachPos(Vector3 from, Vector3 to, float speed)
    {
        if (speed <= 0)
        {
            return 0;
        }
        return (to - from).magnitude / speed;
    }

    /// <summary>
    /// Where a projectile shot from the shooter must aim to meet a target that moves with the given velocity.
    /// Aims at the target's position when it can't be caught.
    /// </summary>
    public static Vector3 Intercept(Vector3 shooterPos, float projectileSpeed, Vector3 targetPos, Vector3 targetVelocity)
    {
        Vector3 toTarget = targetPos - shooterPos;
        float a = Vector3.Dot(targetVelocity, targetVelocity) - projectileSpeed * projectileSpeed;
        float b = 2.0f * Vector3.Dot(toTarget, targetVelocity);
        float c = Vector3.Dot(toTarget, toTarget);
        float time = -1.0f;

        if (Mathf.Abs(a) < 0.0001f)
        {
            if (Mathf.Abs(b) > 0.0001f)
            {
                time = -c / b;
            }
        }
        else
        {
            float discriminant = b * b - 4.0f * a * c;
            if (discriminant >= 0)
            {
                float root = Mathf.Sqrt(discriminant);
                float t1 = (-b - root) / (2.0f * a);
                float t2 = (-b + root) / (2.0f * a);
                if (t1 > 0 && t2 > 0)
                {
                    time = Mathf.Min(t1, t2);
                }
                else
                {
                    time = Mathf.Max(t1, t2);
                }
            }
        }

        if (time <= 0)
        {
            return targetPos;
        }
        return targetPos + targetVelocity * time;
    }

    public static float Interpolate(InterpolationStyle style, float from, float to, float t)
    {
        return from + (to - from) * InterpolationAmount(style, t);
    }

    public static Vector3 Interpolate(InterpolationStyle style, Vector3 from, Vector3 to, float t)
    {
        return Vector3.Lerp(from, to, InterpolationAmount(style, t));
    }

    private static float InterpolationAmount(InterpolationStyle style, float t)
    {
        t = Mathf.Clamp(t, 0.0f, 1.0f);
        if (style == InterpolationStyle.Smooth_Step)
        {
            t = t * t * (3.0f - 2.0f * t);
        }
        return t;
    }
    #endregion
}
