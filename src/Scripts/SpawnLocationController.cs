/*
 * Tracks up to three start and three end SpawnLocations in two arrays indexed by color. Adding one
 * gives it the lowest free color slot on its side; removing one frees that slot for reuse.
 */
using UnityEngine;

public class SpawnLocationController : MonoBehaviour
{
    public enum SpawnLocationColors
    {
        Purple,
        Orange,
        Green,
		
		MAX_SPAWN_LOCATIONS
    };

    private SpawnLocation[] m_StartSpawnLocations = new SpawnLocation[(int)SpawnLocationColors.MAX_SPAWN_LOCATIONS];
    private SpawnLocation[] m_EndSpawnLocations = new SpawnLocation[(int)SpawnLocationColors.MAX_SPAWN_LOCATIONS];
	
  	public void AddSpawnLocation(SpawnLocation spawn)
	{
		// Rejects the spawn when all slots on its side are taken, so GetFirstAvailableColor never
		// returns the sentinel here.
		if (!CanAddSpawnLocation(spawn.IsStartPoint))
		{
			Debug.Log("can't add spawn location");
			return;
		}
		
        // Example: with Purple and Green taken and Orange free, the spawn gets Orange (index 1).
        SpawnLocationColors color = GetFirstAvailableColor(spawn.IsStartPoint ? m_StartSpawnLocations : m_EndSpawnLocations);
        spawn.SetColor(color);

        SpawnLocation[] locations = spawn.IsStartPoint ? m_StartSpawnLocations : m_EndSpawnLocations;
        locations[(int)color] = spawn;
	}
	
	public void RemoveSpawnLocation(SpawnLocation spawn)
	{
		SpawnLocation[] locations = spawn.IsStartPoint ? m_StartSpawnLocations : m_EndSpawnLocations;
		int slot = System.Array.IndexOf(locations, spawn);
		if (slot >= 0)
		{
			locations[slot] = null;
		}
	}

    private SpawnLocationColors GetFirstAvailableColor(SpawnLocation[] locations)
    {
        for (int i = 0; i < locations.Length; i++)
        {
            if (locations[i] == null)
                return (SpawnLocationColors)i;
        }
        // Sentinel returned when every slot is occupied.
        return SpawnLocationColors.MAX_SPAWN_LOCATIONS;
    }
	
	public bool CanAddSpawnLocation(bool isStartLocation)
	{
		SpawnLocation[] locations = isStartLocation ? m_StartSpawnLocations : m_EndSpawnLocations;
		
		for (int i = 0; i < locations.Length; ++i)
		{
			if (locations[i] == null)
			{
				return true;
			}
		}
		
		return false;
	}
}
