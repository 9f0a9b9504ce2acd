using UnityEngine;

/// <summary>
/// The sprite atlas that a menu's items draw from; handed to CircleMenu.Init.
/// </summary>
public class AceSpriteManager : MonoBehaviour
{
}
