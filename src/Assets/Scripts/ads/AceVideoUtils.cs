using UnityEngine;

/// <summary>
/// Shares the video recorded by the scene's AceVideoSharer.
/// </summary>
public class AceVideoUtils : MonoBehaviour
{
	public bool IsVideoSharingSupported
	{
		get
		{
			AceVideoSharer sharer = FindObjectOfType<AceVideoSharer>();
			return sharer != null && sharer.IsRecordingSupported();
		}
	}

	public void SubmitVideo()
	{
		// nothing is recorded on this platform (see AceVideoSharer), so there is no video to share
		Debug.LogWarning("No recorded video to submit: video recording is not supported");
	}
}
