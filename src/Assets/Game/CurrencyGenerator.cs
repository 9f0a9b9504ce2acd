/*
 * Adds a fixed amount of gold to the level's currency each time GenerateCurrency is called, and
 * shakes the unit and shows a "+amount" floating text. Generation stays off until the level
 * reports that the game has started, either when Start runs or later through OnGameStarted. Calls
 * made before then do nothing.
 */
using UnityEngine;

public class CurrencyGenerator : MonoBehaviour
{
	public int				m_GoldGenerated = 5;
	public int				m_CrystalsGenerated = 1;
	public Transform		m_TextDisplayPosition;
	
    private AceLevelController m_World;
    private Vector3         m_2dConvertedPosition;
	private bool			m_GenerationAllowed;
	private string			m_FloatingTextString = string.Empty;
    private GameUnit        m_GameUnit;
	
	private int				m_TotalGenerated = 0;
	private int				m_NumGenerations = 0;

    public int NumGenerations { get { return m_NumGenerations; } }
	
	// Use this for initialization
	void Start () 
	{
        m_World = (AceLevelController)FindObjectOfType(typeof(AceLevelController));
		m_GenerationAllowed = m_World.HasGameStarted;
		UpdateFloatingText();

        m_GameUnit = GetComponent<GameUnit>();
	}
	
	/// <summary>
	/// Caches the label so GenerateCurrency does not rebuild it. Call this again after changing
	/// m_GoldGenerated; a value of 5 gives "+5".
	/// </summary>
	public void UpdateFloatingText()
	{
		m_FloatingTextString = "+" + m_GoldGenerated.ToString();
	}
	
	public void GenerateCurrency()
	{
		if(!m_GenerationAllowed)
			return;

        if (m_GameUnit != null)
        {
            m_GameUnit.PlayAnimation("Shake");
        }

		++m_NumGenerations;
		m_TotalGenerated +=m_GoldGenerated;
        m_World.Currency += m_GoldGenerated;
		m_World.ShowFloatingText(m_TextDisplayPosition.position, m_FloatingTextString);
	}
	
	void OnGameStarted()
	{
		m_GenerationAllowed = true;
	}
}
