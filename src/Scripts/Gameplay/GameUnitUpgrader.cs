using UnityEngine;
using System.Collections;

public class GameUnitUpgrader : MonoBehaviour 
{
    // This will tell us what kind of attack that we need to change
    public GameUnit.AttackTypes m_AttackTypeToUpgrade = GameUnit.AttackTypes.Melee;
    
    [SerializeField]
    public HitUpdateData[] m_Upgrades;

    // This is done so that when the object has been upgraded, a certain function can be called... Example : when removing a weapon and replacing it with a sword
    public string CustomUpgradeFunctionName = string.Empty;

    // Used to specify the time. This would allow for us to do the scaling over a specific time.
    public float m_ScaleDuration = 0.5f;

    [System.Serializable]
    public class HitUpdateData
    {
        // The new damage that we want to apply
        public float m_DamageUpgrade = 0.0f;
        // Attack speed increase
        public float m_AttackSpeedUpgrade = 0.0f;
        // Attack Range Upgrade
        public float m_AttackRangeUpgrade = 0.0f;

        // The gameobject names that we want to make visible
        // An array of gameobjects that'll be made visible after the upgrade has been reached
        public string[] m_ObjectsNowVisibleNames;
        [HideInInspector]
        public GameObject[] m_ObjectsNowVisible;

        // The target scale that we want the unit to have.
        // If you want to have a scaling effect, using this value will achieve just that.
        public Vector3 m_TargetScale = Vector3.one;

        // The current visible object scale
        [HideInInspector]
        public Vector3 m_VisibleObjectScale = Vector3.zero;
    }

    /// <summary>
    /// The number of levels a unit can gain. Level indexes m_Upgrades, so Upgrade only proceeds
    /// while Level is below this count.
    /// </summary>
    int NumUpgrades
    {
        get { return m_Upgrades.Length; }
    }

    /// <summary>
    /// Resolves each upgrade's object names to child objects once, so Upgrade and LateUpdate can
    /// use the array. An upgrade that lists no names keeps its m_ObjectsNowVisible as it was.
    /// </summary>
    void Start()
    {
        // With the given number of upgrades, we ensure that the arrays are filled for proper execution.
        for (int i = 0; i < m_Upgrades.Length; i++)
        {
            // Only do this if the number of visible objects is greater than 0
            if (m_Upgrades[i].m_ObjectsNowVisibleNames.Length > 0)
            {
                // After calculating the number, we can then go
                m_Upgrades[i].m_ObjectsNowVisible = new GameObject[m_Upgrades[i].m_ObjectsNowVisibleNames.Length];

                // Find each one of the objects...
                for (int j = 0; j < m_Upgrades[i].m_ObjectsNowVisible.Length; j++)
                {
                    // Find them child objects of the gameobject that we're trying to affect
                    m_Upgrades[i].m_ObjectsNowVisible[j] = Utils.FindChildDeep(gameObject, m_Upgrades[i].m_ObjectsNowVisibleNames[j]);
                }
            }
        }
    }

    // Uses each custom upgrade in the unit to level up
    public void Upgrade(GameUnit unit)
    {
        // If the unit has been fully updated, we should ignore this function call entirely.
        if (unit.Level >= NumUpgrades || !unit.CanBeUpgraded)
        {
            // The flag is cleared so that every later call stops here too, even after more
            // upgrades are added.
            unit.CanBeUpgraded = false;
            return;
        }

        // Level is a zero-based index. A level 0 unit gets m_Upgrades[0]. With three entries, a
        // unit at Level 3 is caught by the check above.
        HitUpdateData upgrade = m_Upgrades[unit.Level];

        HitData targetHitData = unit.GetHitData(m_AttackTypeToUpgrade);

        // Apply the damage upgrades
        targetHitData.m_fDamage += upgrade.m_DamageUpgrade;

        // Apply the attack speed upgrades
        unit.AttackSpeed -= upgrade.m_AttackSpeedUpgrade;

        // Apply the attack range upgrades
        unit.AttackRange += upgrade.m_AttackRangeUpgrade;

        // Do the scaling effect for the current game object and any others that we want...
        StartCoroutine(IncreaseScale(unit.Transform, upgrade.m_TargetScale, m_ScaleDuration, upgrade));

        // The loop is bounded by the names array but indexes the resolved array. Start built that
        // array at the same length.
        for (int i = 0; i < upgrade.m_ObjectsNowVisibleNames.Length; i++)
            StartCoroutine(IncreaseScale(upgrade.m_ObjectsNowVisible[i].transform, Vector3.one, m_ScaleDuration, upgrade));

        // The function that is used to do a custom upgrade... If there is specified behavior that has to be done per type of upgrade, it can be done here.
        if (!string.IsNullOrEmpty(CustomUpgradeFunctionName))
        {
            // This is sent before Level is raised, so receivers still see the pre-upgrade level.
            // SendMessage calls the named method on every script on this GameObject.
            SendMessage(CustomUpgradeFunctionName, unit);
        }

        // Increase their level
        unit.Level += 1;
    }

    /// <summary>
    /// Runs every frame after Update and re-applies the recorded scale to every listed object.
    /// Objects of upgrades not yet reached keep the Vector3.zero default, so they stay scaled to
    /// nothing until their upgrade runs.
    /// </summary>
    void LateUpdate()
    {
        // Lock all the scale of the visible objects so that they do not fly off when they are being generated...
        for (int i = 0; i < m_Upgrades.Length; i++)
            for (int j = 0; j < m_Upgrades[i].m_ObjectsNowVisible.Length; j++)
                m_Upgrades[i].m_ObjectsNowVisible[j].transform.localScale = m_Upgrades[i].m_VisibleObjectScale;
    }

    // Initiates the scaling over a given duration
    IEnumerator IncreaseScale(Transform trans, Vector3 targetScale, float scaleDuration, HitUpdateData upgrade)
    {
        // The lerp fraction is t / scaleDuration. With 0.5 seconds, at t = 0.25 the scale is
        // halfway to the target.
        float t = 0.0f;

        // The start scale is captured once, so each step lerps from a fixed origin rather than
        // compounding.
        Vector3 originalScale = trans.localScale;

        // Lerp over the time
        while (t < scaleDuration)
        {
            // Increment the visible object scale
            trans.localScale = Vector3.Lerp(originalScale, targetScale, t / scaleDuration);
            // Recorded at each step so LateUpdate re-applies the in-progress scale.
            upgrade.m_VisibleObjectScale = trans.localScale;

            t += Time.deltaTime;

            yield return new WaitForEndOfFrame();
        }
        // The loop exits before the fraction reaches 1, so the target is snapped to here. With a
        // duration of zero or less the loop never runs and the scale jumps straight to the target.
        trans.localScale = targetScale;
        upgrade.m_VisibleObjectScale = trans.localScale;
    }
}
