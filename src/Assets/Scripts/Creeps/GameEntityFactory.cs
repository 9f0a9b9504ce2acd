/*
 * Creates and tracks the game's runtime entities from prefab references set on this component.
 * Towers and creeps are instantiated from arrays indexed by their type enums and registered in the
 * Towers and Creeps lists. They leave those lists through DestroyObject or ClearAllLists, and
 * UpdateAll and SetPauseAllAnimations walk the same lists. Sprite projectiles come from a fixed
 * pool that Init builds once, so Init must run before CreateSpriteProjectile or
 * SetPauseAllAnimations. Other helpers spawn health bars, pop-up text, abilities, eggs, ice blocks
 * and physical projectiles, or read base creep stats and text straight from the prefabs.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameEntityFactory : MonoBehaviour 
{
	const string GameEntityPrefabPath = "Prefabs/GameEntities/";
	const string ProjectilePrefabPath = "Projectiles/";
	
	protected AceLevelController m_World;
	
	public AceAStarPathFinder m_PathFinder;
	
	/// <summary>
	/// These prefab arrays are sized from each enum's NUM_ member and indexed by casting the enum
	/// value, so each prefab must sit at its type's position.
	/// </summary>
	public GameObject[] m_TowerTypes = new GameObject[(int)Tower.TowerType.NUM_TOWER_TYPES];
	public GameObject[] m_CreepTypes = new GameObject[(int)Creep.CreepType.NUM_CREEP_TYPES];
	public GameObject[] m_Items = new GameObject[2];
	public Ability[] m_Abilities = new Ability[(int)Ability.AbilityType.NUM_ABILITY_TYPES];
	public List<Creep> Creeps = new List<Creep>();
	public List<Tower> Towers = new List<Tower>();
	
	public Egg m_Egg;
	public GameObject MasterDragon;

	public GameObject m_IceBlock;
	

	
	const int NUM_SPRITE_PROJECTILES = 70;
	const int MAX_CREEPS = 30;
	public GameObject m_SpriteProjectileParent;
	public SpriteProjectile m_SpriteProjectile;
	/// <summary>
	/// Filled once by Init; a slot counts as free while its InUse flag is false.
	/// </summary>
	SpriteProjectile[] m_SpriteProjectilePool = new SpriteProjectile[NUM_SPRITE_PROJECTILES];
	public MenuItemSlider m_HealthBar;
	public AceMenuItemText m_PopUpText;

	public void SetWorldObject(AceLevelController world)
	{
		m_World = world;
	}
	
	public int NumDragons
	{
		get {return Towers.Count;}
	}
	
	public int NumCreeps
	{
		get {return Creeps.Count;}
	}

	public void Init(AceLevelController world) 
	{
		SetWorldObject(world);
		
		// Each pooled copy is parented under m_SpriteProjectileParent and given the template's
		// local position, rotation and scale.
		for(int i = 0; i < NUM_SPRITE_PROJECTILES; i++)
		{
			m_SpriteProjectilePool[i] = (SpriteProjectile)Instantiate(m_SpriteProjectile);
			m_SpriteProjectilePool[i].SetupSpriteProjectile();
			m_SpriteProjectilePool[i].transform.parent = m_SpriteProjectileParent.transform;
			// Indices below 10 get a leading zero: index 5 appends "05" to the template name,
			// index 12 appends "12".
			m_SpriteProjectilePool[i].name = m_SpriteProjectile.name + ((i > 9)? i.ToString(): "0" + i.ToString())  ;
			m_SpriteProjectilePool[i].transform.localPosition = m_SpriteProjectile.transform.localPosition;
			m_SpriteProjectilePool[i].transform.localRotation = m_SpriteProjectile.transform.localRotation;
			m_SpriteProjectilePool[i].transform.localScale = m_SpriteProjectile.transform.localScale;
		}
	}
	
	/// <summary>
	/// Scans the pool in order and claims the first slot whose InUse is false before returning it;
	/// with all 70 slots claimed it logs an error and returns null.
	/// </summary>
	SpriteProjectile AllocProjectile()
	{
		for(int i = 0; i < NUM_SPRITE_PROJECTILES; i++)
		{
			if(!m_SpriteProjectilePool[i].InUse)
			{
				m_SpriteProjectilePool[i].InUse = true;
				return m_SpriteProjectilePool[i];
			}
		}
		
		Debug.LogError("All sprite projectiles are in use");
		
		return null;
	}
	
	/// <summary>
	/// The bar faces the way the main camera faces and is tagged with the spawn portal id; parent
	/// only appears in the error message, so the caller must set the bar's parent.
	/// </summary>
	public MenuItemSlider CreateHealthBar(Transform parent, int portalId)
	{
		MenuItemSlider slider = (MenuItemSlider)Instantiate(m_HealthBar);
		
		if(slider != null)
		{
			slider.transform.localRotation = Camera.main.transform.rotation;
			slider.transform.localPosition = Vector3.zero;
			slider.transform.localScale = Utils.RootScale;
			slider.GetComponent<HealthBar>().SetPortalIndictor(portalId);
		}
		else
		{
			Debug.LogError("Failed to create health bar for gameobject " + parent.name);
		}
		
		return slider;

	}
		
	public AceMenuItemText CreatePopUpText(string text, Vector3 pos, Quaternion rot)
	{
		AceMenuItemText popUpText = (AceMenuItemText)Instantiate(m_PopUpText, pos, rot);
		
		if(popUpText != null)
		{
			popUpText.Text = text;
		}
		
		return popUpText;
	}
	
	/// <summary>
	/// Takes a slot from the pool rather than instantiating, so the result is null once the pool is
	/// exhausted.
	/// </summary>
	public SpriteProjectile CreateSpriteProjectile(Vector3 pos, Quaternion rot, GameObject source, GameUnit target, HitData hitData, uint projectileFlags, Transform parent)
	{
		SpriteProjectile projectile = AllocProjectile();
		if(projectile)
		{
			if(parent != null)
			{
				projectile.transform.parent = parent;
			}
			projectile.transform.position = pos;
				
			projectile.transform.localScale = m_SpriteProjectile.transform.localScale;
			projectile.transform.localRotation = Quaternion.identity;
			// Local rotation is reset, then turned about local Z by the parent's Y angle plus 90
			// minus rot's Y angle: with the parent at 0 and rot at 30 degrees the sprite turns 60
			// degrees.
			projectile.transform.Rotate(0, 0, m_SpriteProjectileParent.transform.eulerAngles.y + 90 - rot.eulerAngles.y, Space.Self);
			projectile.InitProjectile(hitData, source, target, projectileFlags);
			projectile.SetAnimData(hitData.m_SpriteProjAnimName, hitData.m_SpriteImpactAnimName);
			// With the No_Hit flag set, the impact animation is shown immediately.
			if(Utils.IsFlagOn(projectileFlags, (uint)Projectile.ProjectileFlags.No_Hit))
			{
				projectile.DisplayImpactAnim();
			}
		}
		else
			Debug.LogError("FAILED TO ALLOCATE A PROJECTILE!");
		
		return projectile;
	}
	
	public Tower CreateTower(Tower.TowerType type, bool bMasterTower, Vector3 pos, Quaternion rot)
	{
		Debug.Log("Create Tower: " + type.ToString());
		GameObject obj = (GameObject)Instantiate(m_TowerTypes[(int)type], pos, rot);
		
		Tower tower = (Tower)obj.GetComponent(typeof(Tower));
		
		// Only a prefab carrying a Tower component is registered in Towers and given the world
		// reference.
		if(tower != null)
		{
			tower.SetWorldObject(m_World);
			Towers.Add(tower);
		}
		else
		{
			Debug.LogError("Failed to create tower, the game object doesn't have an tower script");
		}
		
		return tower;
	}
	
	public ulong GetAbilityCost( Ability.AbilityType type)
	{
		// Reads the cost from the ability prefab itself; no instance is created.
		return m_Abilities[(int)type].CostToUse;
	}
	
	public Ability CreateAbility( Ability.AbilityType type, GameUnit activator,  float range, bool bTargetingCreeps, uint nLevel, int currentWaveNum)
	{
		Ability ability = (Ability)Instantiate(m_Abilities[(int)type]);
		
		if(ability != null)
		{
			ability.Init(activator, range, bTargetingCreeps, nLevel, currentWaveNum);
		} 
		else
		{
			Debug.LogError("Failed to CreateAbility: " + type);
		}
		
		return ability;
	}
	
	public Egg CreateEgg(Vector3 pos, Quaternion rot)
	{
		Egg egg = (Egg)Instantiate(m_Egg, pos, rot);
		
		if(egg != null)
		{
			egg.Start();
		}
		else
		{
			Debug.LogError("Failed to create egg, the game object doesn't have an egg script");
		}
		
		return egg;
	}
	public GameObject CreateIceBlock(Vector3 pos, Quaternion rot, Vector3 size)
	{
		GameObject obj = (GameObject)Instantiate(m_IceBlock, pos, rot);
		BoxCollider col = (BoxCollider)obj.GetComponent(typeof(BoxCollider));
		col.size = size;
		
		return obj;
	}
	
	public GameObject CreateIceBlock(GameUnit unit)
	{
		Vector3 center = unit.transform.localPosition;
		// Raises the block's center by half the unit's collider height: a collider 2 units tall
		// puts the center 1 unit above the unit's local position.
		center.y += unit.collider.bounds.size.y * 0.5f;
		GameObject obj = (GameObject)Instantiate(m_IceBlock, center, unit.transform.localRotation);
		BoxCollider col = (BoxCollider)obj.GetComponent(typeof(BoxCollider));
		col.size = unit.collider.bounds.size;
		
		return obj;
	}
	
	public float GetBaseCreepHealth(Creep.CreepType type)
	{
		// These lookups read from the creep prefab's own Creep component, not from any live creep.
		return m_CreepTypes[(int)type].GetComponent<Creep>().MaxHealth;
	}
	
	public float GetBaseCreepSpeed(Creep.CreepType type)
	{
		return m_CreepTypes[(int)type].GetComponent<Creep>().MovementSpeed;
	}	
	
	public string GetCreepName(Creep.CreepType type)
	{
		return AceTranslator.Translate(m_CreepTypes[(int)type].GetComponent<Creep>().m_LocalizedName);
	}

	public string GetCreepDescription(Creep.CreepType type)
	{
		return AceTranslator.Translate(m_CreepTypes[(int)type].GetComponent<Creep>().m_Description);
	}
	
	public Creep CreateCreep(Creep.CreepType type, Vector3 pos, Quaternion rot, CreepData creepData, Vector3 destination)
	{
		// Plans a path from pos to destination, passing whether the type is Gargoyle as FindPath's
		// third argument, then hands the path to the other overload.
		return CreateCreep(type, pos, rot, creepData, m_PathFinder.FindPath(pos, destination, type == Creep.CreepType.Gargoyle));
	}
	
	public Creep CreateCreep(Creep.CreepType type, Vector3 pos, Quaternion rot, CreepData creepData, List<Vector3> path)
	{ 
		
		GameObject obj = (GameObject)Instantiate(m_CreepTypes[(int)type], pos, rot);
		
		Creep creep = (Creep)obj.GetComponent(typeof(Creep));
		
		if(creep != null)
		{
			creep.Transform.localPosition = pos;
			creep.Transform.localRotation = rot;
			
			// Registered in Creeps before the rest of setup, so UpdateAll and tower targeting see
			// it from the next pass on.
			Creeps.Add(creep);
			
			creep.SetWorldObject(m_World);
		
			if(creep.m_ShowHealthBar)
			{
				creep.HealthBar = CreateHealthBar(creep.HealthBarNode, creepData.m_SpawnPortalId);
				// The health bar is parented to the shared creep parent object, not to the creep.
				creep.HealthBar.transform.parent = m_CreepParent.transform;
			}
			
			creep.transform.parent = m_CreepParent.transform;
			
			creep.SetCreepData(creepData);
			
			// Waypoints are loaded before StartPath, and StartPath reads MovementSpeed only after
			// SetCreepData has been applied.
			creep.WPNavigator.GetAllWayPoints(path);
			
			creep.WPNavigator.StartPath(creep.MovementSpeed);
		}
		else
		{
			Debug.LogError("Failed to create Creep, the game object doesn't have an Creep script");
		}
		
		return creep;
	}
	
	public Projectile CreateProjectile(GameObject projectileObj, Vector3 pos, Quaternion rot, GameObject source, GameUnit target, HitData hitData, uint projectileFlags)
	{
		GameObject obj = (GameObject)Instantiate(projectileObj, pos, rot);
		
		Projectile proj = (Projectile)obj.GetComponent(typeof(Projectile));
		
		if(proj != null)
		{
			proj.InitProjectile(hitData, source, target, projectileFlags);
		}
		else
		{
			Debug.LogError("The projectile game object created doesn't have a projectile script!");
		}
		
		return proj;
	}
	/// <summary>
	/// Same as the overload above, but aims the projectile at a fixed point instead of a unit.
	/// </summary>
	public Projectile CreateProjectile(GameObject projectileObj, Vector3 pos, Quaternion rot, GameObject source, Vector3 Destination, HitData hitData, uint projectileFlags)
	{
		GameObject obj = (GameObject)Instantiate(projectileObj, pos, rot);
		
		Projectile proj = (Projectile)obj.GetComponent(typeof(Projectile));
		
		if(proj != null)
		{
			proj.InitProjectile(hitData, source, Destination, projectileFlags);
		}
		else
		{
			Debug.LogError("The projectile game object created doesn't have a projectile script!");
		}
		
		return proj;
	}
	
	
	/// <summary>
	/// The object leaves Creeps, or Towers if it has no Creep component, at once, so the update and
	/// pause loops stop touching it while Unity destroys it after fDeathTimer seconds.
	/// </summary>
	public void DestroyObject(GameObject obj, float fDeathTimer)
	{
		Creep creep = (Creep)obj.GetComponent(typeof(Creep));
		
		if(creep != null)
		{
			Creeps.Remove(creep);
		}
		else
		{
			Tower tower = (Tower)obj.GetComponent(typeof(Tower));
			
			if(tower != null)
			{
				Towers.Remove(tower);
			}
		}
		
		Destroy(obj, fDeathTimer);
	}
	
	public void UpdateAll()
	{
		
		// Towers are updated before creeps on each call.
		for(int j = 0; j < Towers.Count; j++)
		{
			Towers[j].AceUpdate();
		}
		
		for(int i = 0; i < Creeps.Count; i++)
		{
			Creeps[i].AceUpdate();
		}
	}
	
	public void SetPauseAllAnimations(bool pause)
	{
		for(int j = 0; j < Towers.Count; j++)
		{
			Towers[j].Animation.enabled = !pause;
		}
		
		for(int i = 0; i < Creeps.Count; i++)
		{
			// Dead creeps are skipped and keep their current animation state; pooled projectiles
			// are paused only while their GameObject is active.
			if(!Creeps[i].IsDead)
			{
				Creeps[i].Animation.enabled = !pause;
			}
		}
		
		for(int i = 0; i < NUM_SPRITE_PROJECTILES; i++)
		{
			if(m_SpriteProjectilePool[i].gameObject.activeSelf)
			{
				m_SpriteProjectilePool[i].SetPauseAnimations(pause);
			}
		}
	}
	
	public void ClearAllLists()
	{
		// Unity's Destroy takes effect at the end of the frame, so each entry can still be read
		// here before the list is cleared.
		for(int i = 0; i < Creeps.Count; i++)
		{
			Destroy(Creeps[i].gameObject);
		}
		
		Creeps.Clear();
		
		for(int i = 0; i < Towers.Count; i++)
		{
			Destroy(Towers[i].gameObject);
		}
		
		Towers.Clear();
	}
	
	int m_nNumAbiltiesUsed;
	public int NumAbilitiesUsed
	{
		get { return m_nNumAbiltiesUsed; } 
		set { m_nNumAbiltiesUsed = value;} 
	}
	
	public CreepData[] CreepWaveDataTemplates;
	public CreepData CreateCreepData(Creep.CreepType type)
	{
		// Returns Clone() of the template at the type's index rather than the template itself.
		return CreepWaveDataTemplates[(int)type].Clone();
	}
	
	public GameObject m_CreepParent;
	public GameObject m_DragonParent;
}
