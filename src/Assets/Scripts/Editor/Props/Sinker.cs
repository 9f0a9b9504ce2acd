using UnityEngine;
using System.Collections;

/// <summary>
/// The sinking spike: a prop that blocks its cell until, some seconds after the game started, it sinks
/// into the ground and lets the creeps walk over it. The seconds are its grid object's meta data,
/// set in the level editor.
/// </summary>
public class Sinker : MonoBehaviour
{
	public float m_SinkDepth = 1.0f;
	public float m_SinkDuration = 1.0f;

	void OnGameStarted()
	{
		StartCoroutine(Sink(GetSinkTime()));
	}

	private float GetSinkTime()
	{
		float sinkTime = GameDefines.StartingSinkingSpikeTime;
		float metaDataTime;

		GridObject gridObj = GetComponent<GridObject>();
		if (gridObj != null && float.TryParse(gridObj.MetaData, out metaDataTime))
		{
			sinkTime = metaDataTime;
		}

		return sinkTime;
	}

	private IEnumerator Sink(float secondsBeforeSinking)
	{
		yield return new WaitForSeconds(secondsBeforeSinking);

		Vector3 startPos = transform.position;
		Vector3 sunkPos = startPos - Vector3.up * m_SinkDepth;
		float timePassed = 0;
		while (timePassed < m_SinkDuration)
		{
			transform.position = Utils.LerpVector(startPos, sunkPos, timePassed / m_SinkDuration);
			timePassed += Time.deltaTime;
			yield return null;
		}
		transform.position = sunkPos;

		// the cell is open now: let the creeps find their paths over it
		AceGrid grid = (AceGrid)FindObjectOfType(typeof(AceGrid));
		if (grid != null)
		{
			grid.OnSetCellWalkable(startPos, true);
			grid.RecalculatePathing();
		}
	}
}
