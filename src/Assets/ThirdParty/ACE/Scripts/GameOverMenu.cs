/*
 * Game-over menu whose Update override is empty, so the base AceMenu Update never runs.
 */
using UnityEngine;

public class GameOverMenu : AceMenu
{
	private void Start()
	{
	}

	public override void Update()
	{
	}
}
