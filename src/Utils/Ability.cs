/*
 * Defines a player-triggered ability. Start picks an input strategy from m_Strategy and builds the
 * initial blast HitData. Each call to CheckForActivation runs that strategy to look for a click or
 * touch that lands on a valid target within range. ActivateAbility then spawns the configured
 * AbilityBehaviour prefab and hands it this ability, so the behaviour can read TargetPosition,
 * InitialBlastHitData and the other settings. Init supplies the activator, range, targeting side,
 * level and wave; the wave scaling is read only when Start builds the hit data, so Init has to run
 * before Start for it to count.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Ability : GameEntity
{
   public enum AbilityType
   {
      Lightning_Bolt,
      Meteor_Strike,
      Ice_Prison,
      Path_Blocker,
      Dragon_Potion,
      Caltrops,
      /// <summary>
      /// NUM_ABILITY_TYPES equals the count of real abilities above it (six); None comes after it,
      /// so it is left out of that count.
      /// </summary>
      NUM_ABILITY_TYPES,

      None
   }

   public enum ActivationStrategy
   {
      Target_Terrain,
      Target_Creep,
      Target_Tower,
      Target_Grid,
      Target_Grid_Block
   }

   public ActivationStrategy m_Strategy;
   protected GameUnit m_TargetObject;
   public float m_fExplosionRadius = 1f;
   public float m_fDuration = 4f;
   public float m_CooldownTime = 15f;
   public int m_CostToUse = 1;
   public AbilityType m_AbilityType = AbilityType.Meteor_Strike;
   public string m_FailedToActiveMsg;
   /// <summary>
   /// Offset added to the spawn location in ActivateAbility.
   /// </summary>
   public Vector3 m_SpawnDistanceFromTarget = Vector3.zero;
   public string m_NameKey = string.Empty;
   public string m_DescriptionKey = string.Empty;
   public AbilityBehaviour m_AbilityBehaviour;

   /// <summary>
   /// Terrain point chosen by ClickOnTerrainStrategy; TargetPosition falls back to it when no
   /// target unit is set.
   /// </summary>
   protected Vector3 m_Destination = Vector3.zero;
   protected bool m_bTargetingCreeps = true;
   public delegate bool CheckForActivationStrategy();

   /// <summary>
   /// Assigned once in Start from m_Strategy; CheckForActivation invokes it, so calling
   /// CheckForActivation before Start would invoke a null delegate.
   /// </summary>
   protected CheckForActivationStrategy m_ActivationStrategy;
   protected HitData m_ProjectileHitData;
   protected HitData m_ExplosionHitData;
   protected HitData m_InitialBlastHitData;
   protected Projectile.ProjectileCollisionCallBack m_ProjCollisionCallBack;
   protected GameUnit m_Activator;
   protected float m_fAbilityRange;
   protected uint m_nLevel;
   protected SphereCollider m_Collider;
   /// <summary>
   /// Wave-derived multiplier set by Init; zero until Init runs.
   /// </summary>
   protected float m_fDamageModifier;

   public Vector3 TargetPosition
   {
      get
      {
         // When a unit was clicked, this follows it, so a moving creep stays tracked; otherwise it
         // returns the fixed terrain point.
         return m_TargetObject != null ? m_TargetObject.Transform.position : m_Destination;
      }
   }

   public float AbilityRange
   {
      get
      {
         return m_fAbilityRange;
      }
   }

   public string FailedToActivateMessage
   {
      get
      {
         return m_FailedToActiveMsg;
      }
   }

   public HitData InitialBlastHitData
   {
      get
      {
         return m_InitialBlastHitData;
      }
   }

   public GameUnit TargetGameUnit
   {
      get
      {
         return m_TargetObject;
      }
   }

   public ulong CostToUse
   {
      get
      {
         return (ulong)m_CostToUse;
      }
   }

   protected void Start()
   {
      // Target_Grid, Target_Grid_Block and any value not listed all use the terrain click
      // strategy.
      switch(m_Strategy)
      {
         case ActivationStrategy.Target_Creep:
             m_ActivationStrategy = ClickOnCreepStrategy;
         break;

         case ActivationStrategy.Target_Tower:
             m_ActivationStrategy = ClickOnTowerStrategy;
         break;

         case ActivationStrategy.Target_Grid:
         case ActivationStrategy.Target_Terrain:
         default:
             m_ActivationStrategy = ClickOnTerrainStrategy;
             break;
      }

      // The hit data is built here and uses whatever damage modifier Init has already set.
      InitAbilityData();
   }

   public static string GetUsageInstructions(ActivationStrategy activationType)
   {
      string strInstruction = string.Empty;
      
      switch(activationType)
      {
         case ActivationStrategy.Target_Creep:
         {
            strInstruction = "Touch an enemy";
            break;
         }

         case ActivationStrategy.Target_Tower:
         {
            strInstruction = "Touch a dragon";
            break;
         }
         // Target_Grid and Target_Grid_Block also get the ground instruction, through default.
         case ActivationStrategy.Target_Terrain:
         default:
         {
            strInstruction = "Touch the ground";
            break;
         }
      }

      return strInstruction;
   }

   public void Init(GameUnit activator, float fAbilityRange, bool bTargetingCreeps, uint nLevel, int currentWave)
   {
      m_Activator = activator;
      m_fAbilityRange = fAbilityRange;
      m_bTargetingCreeps = bTargetingCreeps;
      m_nLevel = nLevel;
      // Wave 0 gives 1 and wave 2 gives 3; any wave of -1 or lower clamps to 0.
      m_fDamageModifier = Mathf.Max( 0, currentWave + 1);
   }

   public bool CheckForActivation()
   {
      bool bSuccess = false;
      bSuccess = m_ActivationStrategy();
      return bSuccess;
   }

   virtual public void ActivateAbility( GameObject Activator, Vector3 StartLocation, Quaternion StartRot )
   {
      // Spawns the behaviour prefab offset from the start position, then passes in this ability so
      // the behaviour can read its target and hit data.
      AbilityBehaviour abilityBehaviour = (AbilityBehaviour)Instantiate(m_AbilityBehaviour, StartLocation + m_SpawnDistanceFromTarget, StartRot );
      abilityBehaviour.Activate(this);
      
      
   }

   protected virtual bool ClickOnTerrainStrategy()
   {
      bool bSuccess = false;

      // Triggers on a left-click press, or when touch 0 ends on touch devices; on any other frame
      // it returns false and leaves the stored target as it was.
      if(AceInput.GetMouseButtonDown(AceInput.MouseButtons.Mouse_Left) ||
          (Utils.UsingTouchInput && AceiPhoneInput.StoppedTouching(0)))
      {
         Ray mouseRay = Camera.main.ScreenPointToRay(AceInput.GetMousePosition());
         int nLayermask = Utils.NameToShiftedLayer("Terrain");

         RaycastHit hitData;
         // The hit must be on the Terrain layer and within m_fAbilityRange of the activator's
         // local position; a hit out of range leaves m_Destination unchanged.
         if(Physics.Raycast(mouseRay, out hitData, Mathf.Infinity, nLayermask) &&
             Utils.PointInSphere(m_Activator.Transform.localPosition, m_fAbilityRange, hitData.point))
         {
            bSuccess = true;
            m_Destination = hitData.point;
         }
      }

      return bSuccess;
   }

   protected virtual bool ClickOnCreepStrategy()
   {
      bool bSuccess = false;

      if(AceInput.GetMouseButtonDown(AceInput.MouseButtons.Mouse_Left) ||
         (Utils.UsingTouchInput && AceiPhoneInput.StoppedTouching(0)))
      {
         Ray mouseRay = Camera.main.ScreenPointToRay(AceInput.GetMousePosition());
         int nLayermask = Utils.NameToShiftedLayer("Creep");

         RaycastHit hitData;
         if(Physics.Raycast(mouseRay, out hitData, Mathf.Infinity, nLayermask) && 
             Utils.PointInSphere(m_Activator.Transform.localPosition, m_fAbilityRange, hitData.point))
         {
            bSuccess = true;
            // The ray only hits the Creep layer, so the hit object's Creep component becomes the
            // target, and TargetPosition then follows that creep.
            GameUnit target = (Creep)hitData.collider.gameObject.GetComponent(typeof(Creep));
            m_TargetObject = target;
         }
      }
      return bSuccess;
   }

   protected virtual bool ClickOnTowerStrategy()
   {
      bool bSuccess = false;
      return bSuccess;
   }

   private void InitAbilityData()
   {
      switch(m_AbilityType)
      {
         case AbilityType.Meteor_Strike:
         {
            // Wave 0 (modifier 1) gives 45 damage; wave 2 (modifier 3) gives 55.
            m_InitialBlastHitData = new HitData(HitData.HitType.Fire, HitData.HitSource.Ability, 40.0f + (5.0f * m_fDamageModifier), 0.0f, false);
            m_InitialBlastHitData.m_AbilityType = m_AbilityType;
            break;
         }

         case AbilityType.Ice_Prison:
         {
            // intentionally no damage -- it might be better to switch back to the full damage from the projectile...
            m_InitialBlastHitData = new HitData(HitData.HitType.Ice, HitData.HitSource.Ability, 0.0f, 0.0f, true);
            m_InitialBlastHitData.m_AbilityType = m_AbilityType;
            
            // Adds a five-second movement-speed debuff that can freeze the unit in place and
            // ignores resistances.
            StatusModifier.StatusModifierData statusData = new StatusModifier.StatusModifierData(StatusModifier.ModifierType.Movement_Speed, false);
            statusData.m_Modifiers = new GameUnitData();
            statusData.m_fDuration = 5.0f;
            statusData.m_CanFreezeInPlace = true;
            statusData.m_Modifiers.m_fMovementSpeed = 500.0f;
            statusData.m_bIsBuff = false;
            statusData.m_bIgnoreResistances = true;
            m_InitialBlastHitData.AddStatusModifierData(statusData);
            break;
         }

         case AbilityType.Lightning_Bolt:
         {
            // Wave 0 gives 125 damage; wave 2 gives 145.
            m_InitialBlastHitData = new HitData(HitData.HitType.Lightning, HitData.HitSource.Ability, 115.0f + 10.0f * m_fDamageModifier, 0.0f, false);
            m_InitialBlastHitData.m_AbilityType = m_AbilityType;
            break;
         }

         // Path_Blocker, Dragon_Potion, Caltrops and the remaining values leave
         // m_InitialBlastHitData null.
         default:
         {
            break;
         }
      }
      m_Collider = (SphereCollider)GetComponent(typeof(SphereCollider));
      if(m_Collider != null)
      {
         // A sphere collider, if present, starts with a radius of zero.
         m_Collider.radius = 0.0f;
      }
   }

   private GameUnit GetGameUnitComponent(GameObject obj)
   {
      // Looks up Creep when targeting creeps and Tower otherwise, and returns it as the shared
      // GameUnit base.
      return (m_bTargetingCreeps) ? (GameUnit)obj.GetComponent(typeof(Creep)) : (GameUnit)obj.GetComponent(typeof(Tower));
   }

   protected delegate IEnumerator Activated(GameObject Activator, Vector3 StartLocation, Quaternion StartRot);
   protected Activated ActivationCoroutine;
}
