using UnityEngine;

public class Item : GameEntity
{
    public enum ItemType
    {
        None,
        Meat_Shank,
        /// <summary>
        /// Equals the number of values before it, which is 2.
        /// </summary>
        NUM_ITEM_TYPES
    }

    // Use this for initialization
    void Start ()
    {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}

    void Init (Texture iconImage, int foodValue)
    {
    }

    void Init (Texture iconImage, int foodValue, uint achievementFlags)
    {
    }
}
