/// <summary>
/// Stores one level counter per ability type, indexed by the enum's integer value; each upgrade
/// adds to the stored level.
/// </summary>
public class PlayerData 
{
	private uint[] m_AbilityLevels = new uint[(int)Ability.AbilityType.NUM_ABILITY_TYPES];

	public void UpgradeAbility (Ability.AbilityType type, uint numUpgrades)
	{
		m_AbilityLevels[(int) type] += numUpgrades;
	}

	public uint GetAbilityLevel (Ability.AbilityType type)
	{
		return m_AbilityLevels[(int)type];
	}
}
