using UnityEngine;

/// <summary>
/// Shows UI for rotating 3d models
/// </summary>
public class ModelViewerMenu : AceMenu 
{
}
