using UnityEngine;

/// <summary>
/// Records game play so that it can be shared. This platform has no screen recorder.
/// </summary>
public class AceVideoSharer : MonoBehaviour
{
	public bool IsRecordingSupported()
	{
		return false;
	}
}
