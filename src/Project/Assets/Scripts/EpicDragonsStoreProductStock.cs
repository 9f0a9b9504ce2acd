/*
 * Builds the game's store catalogue and converts between game enum values and string skus. The
 * constructor registers each product through the base AddProduct, using skus from the Get...Sku
 * methods, which append a category suffix to the enum member name. The Is...Sku checks and
 * GetTypeFromSku go the other way: they look for a suffix substring, and GetEnumFromSku then
 * parses the text before the last underscore back into an enum. Crystal packs differ: they use
 * fixed sku constants that are matched by a shared substring instead of a suffix and enum.
 */
using UnityEngine;

public class EpicDragonsStoreProductStock : AceStoreProductStock 
{
    /// <summary>
    /// Member names become the text before "_editorprop" in prop skus, so renaming a member changes
    /// its sku; creep_crow gives "creep_crow_editorprop". No product is registered for
    /// NUM_PROP_TYPES.
    /// </summary>
    public enum EditorPropType
    {
        creep_crow = 0,
        sinking_spike,
        rune_stone,
        NUM_PROP_TYPES
    };

    /// <summary>
    /// Each member up to NUM_SLOTS gets a "_slot" sku such as "DragonSlot3_slot", and
    /// GetEnumFromSku parses that name back without regard to case.
    /// </summary>
    public enum Slots
    {
        DragonSlot0 = 0,
        DragonSlot1,
        DragonSlot2,
        DragonSlot3,
        DragonSlot4,
        AbilitySlot0,
        AbilitySlot1,
        AbilitySlot2,
        NUM_SLOTS
    };

    /// <summary>
    /// Member names feed theme skus such as "snow_theme"; the display keys, such as
    /// "Theme_Snowlands", are chosen separately in the constructor.
    /// </summary>
    public enum Themes
    {
        highlands = 0,
        snow,
        desert,
        NUM_THEMES
    };

    //private vars
    #region StaticConstCommonString
    // Skus:
    private const string DragonSuffix = "_dragon"; //  used in product name and required for any staff able to open dragon
    private const string BoostSuffix = "_boost";
    private const string AbilitySuffix = "_ability";
    private const string SlotSuffix = "_slot";
    private const string PropSuffix = "_editorprop";
    private const string CrystalSuffx = "_crystal";
    private const string ThemeSuffix = "_theme";

    /// <summary>
    /// These strings are used as skus exactly as written, with no suffix added; IsCrystalSku
    /// recognises all five by their shared "crystal_purchase" text.
    /// </summary>
    public const string CrystalPack1 = "crystal_purchase_01";
    public const string CrystalPack2 = "crystal_purchase_02";
    public const string CrystalPack3 = "crystal_purchase_03";
    public const string CrystalPack4 = "crystal_purchase_04";
    public const string CrystalPack5 = "crystal_purchase_05";
    #endregion

    //public functions
    public EpicDragonsStoreProductStock( )
    {
        // Prices here are read back by GetProductPriceAsInt. For an in-game purchase the shopper
        // withdraws the product's cost cast to int, so Lightning removes 100. Fire and Ice cost 0.
        AddProduct( AceTranslator.Translate( "Dragon_Fire" ), GetDragonSku( Tower.TowerType.Fire ), 0.00f );
        AddProduct( AceTranslator.Translate( "Dragon_Ice" ), GetDragonSku( Tower.TowerType.Ice ), 0.00f );
        AddProduct( AceTranslator.Translate( "Dragon_Lightning" ), GetDragonSku( Tower.TowerType.Lightning ), 100.00f );
        AddProduct( AceTranslator.Translate( "Dragon_Flamethrower" ), GetDragonSku( Tower.TowerType.Flamethrower ), 1000.00f );
        AddProduct( AceTranslator.Translate( "Dragon_Gold" ), GetDragonSku( Tower.TowerType.Gold ), 3000.00f );
        AddProduct( AceTranslator.Translate( "Dragon_Cannon" ), GetDragonSku( Tower.TowerType.Cannon ), 8000.00f );
        AddProduct( AceTranslator.Translate( "Dragon_Beam" ), GetDragonSku( Tower.TowerType.Beam ), 4000.00f );
        AddProduct( AceTranslator.Translate( "Dragon_Aura" ), GetDragonSku( Tower.TowerType.Aura ), 2500.00f );
        AddProduct( AceTranslator.Translate( "Dragon_Sniper" ), GetDragonSku( Tower.TowerType.Sniper ), 10000.00f );

        AddProduct( AceTranslator.Translate( "Boost_Lives" ), GetBoostSku( Boost.BoostType.Lives ), 300.00f );
        AddProduct( AceTranslator.Translate( "Boost_Gold" ), GetBoostSku( Boost.BoostType.StartingGold ), 100.00f );

        AddProduct( AceTranslator.Translate( "Ability_PathBlocker" ), GetAbilitySku( Ability.AbilityType.Path_Blocker ), 0.00f );
        AddProduct( AceTranslator.Translate( "Ability_Caltrops" ), GetAbilitySku( Ability.AbilityType.Caltrops ), 0.00f );
        AddProduct( AceTranslator.Translate( "Ability_DragonPotion" ), GetAbilitySku( Ability.AbilityType.Dragon_Potion ), 500.00f );
        AddProduct( AceTranslator.Translate( "Ability_MeteorStrike" ), GetAbilitySku( Ability.AbilityType.Meteor_Strike ), 3000.00f );
        AddProduct( AceTranslator.Translate( "Ability_LightningBlast" ), GetAbilitySku( Ability.AbilityType.Lightning_Bolt ), 4000.00f );
        AddProduct( AceTranslator.Translate( "Ability_IcePrison" ), GetAbilitySku( Ability.AbilityType.Ice_Prison ), 2000.00f );

        // All five dragon slot products share the "Slot_Dragon" display text. Only their skus,
        // "DragonSlot0_slot" through "DragonSlot4_slot", tell them apart, and the first three cost
        // 0.
        AddProduct( AceTranslator.Translate( "Slot_Dragon" ), GetSlotSku( Slots.DragonSlot0 ), 0.00f );
        AddProduct( AceTranslator.Translate( "Slot_Dragon" ), GetSlotSku( Slots.DragonSlot1 ), 0.00f );
        AddProduct( AceTranslator.Translate( "Slot_Dragon" ), GetSlotSku( Slots.DragonSlot2 ), 0.00f );
        AddProduct( AceTranslator.Translate( "Slot_Dragon" ), GetSlotSku( Slots.DragonSlot3 ), 500.00f );
        AddProduct( AceTranslator.Translate( "Slot_Dragon" ), GetSlotSku( Slots.DragonSlot4 ), 8000.00f );

        AddProduct( AceTranslator.Translate( "Slot_Ability" ), GetSlotSku( Slots.AbilitySlot0 ), 0.00f );
        AddProduct( AceTranslator.Translate( "Slot_Ability" ), GetSlotSku( Slots.AbilitySlot1 ), 2000.00f );
        AddProduct( AceTranslator.Translate( "Slot_Ability" ), GetSlotSku( Slots.AbilitySlot2 ), 6000.00f );

        // Crystal skus are the constants above, used as written, and these rows call the
        // AddProduct overload that takes three more arguments.
        AddProduct(AceTranslator.Translate("Crystal_Pack_01"), CrystalPack1, 0.99f, true, 2000, false);
        AddProduct(AceTranslator.Translate("Crystal_Pack_02"), CrystalPack2, 2.99f, true, 7000, false);
        AddProduct(AceTranslator.Translate("Crystal_Pack_03"), CrystalPack3, 4.99f, true, 12000, false);
        AddProduct(AceTranslator.Translate("Crystal_Pack_04"), CrystalPack4, 9.99f, true, 25000, false);
        AddProduct(AceTranslator.Translate("Crystal_Pack_05"), CrystalPack5, 29.99f, true, 100000, false);

        // These member names contain underscores themselves. They still round-trip because
        // GetEnumFromSku splits only at the last underscore: "sinking_spike_editorprop" parses
        // back to "sinking_spike".
        AddProduct(AceTranslator.Translate("Prop_creep_crow"), GetPropSku( EditorPropType.creep_crow ), 0.99f, true);
        AddProduct(AceTranslator.Translate("Prop_sinking_spike"), GetPropSku(EditorPropType.sinking_spike), 0.99f, true);
        AddProduct(AceTranslator.Translate("Prop_rune_stone"), GetPropSku(EditorPropType.rune_stone), 0.99f, true);

        // Display keys differ from the enum names here (snow is shown as "Theme_Snowlands"), but
        // only the sku "snow_theme" is ever parsed back.
        AddProduct(AceTranslator.Translate("Theme_Highlands"), GeThemeSku(Themes.highlands), 2.99f, true);
        AddProduct(AceTranslator.Translate("Theme_Snowlands"), GeThemeSku(Themes.snow), 2.99f, true);
        AddProduct(AceTranslator.Translate("Theme_Desert"), GeThemeSku(Themes.desert), 2.99f, true);
    }
    
    // Sku functions:
    public string GetDragonSku( Tower.TowerType type )
    {
        // Concatenating an enum with a string uses its member name, so Tower.TowerType.Fire gives
        // "Fire_dragon". The other Get...Sku methods build their skus the same way.
        return type + DragonSuffix;
    }
    public string GetBoostSku( Boost.BoostType type )
    {
        return type + BoostSuffix;
    }
    public string GetAbilitySku( Ability.AbilityType type )
    {
        return type + AbilitySuffix;
    }
    /// <summary>
    /// Slots.AbilitySlot1 gives "AbilitySlot1_slot"; the slot category is not part of the suffix.
    /// </summary>
    public string GetSlotSku( Slots type )
    {
        return type + SlotSuffix;
    }
    public string GetPropSku(EditorPropType type)
    {
        return type + PropSuffix;
    }
    public string GeThemeSku(Themes type)
    {
        return type + ThemeSuffix;
    }
    public bool IsDragonSku( string sku )
    {
        // Because of &&, the enum parse runs only on skus that contain the suffix. The suffix test
        // is case-sensitive, while the parse ignores case.
        return ( sku.Contains( DragonSuffix ) &&
                 GetEnumFromSku<Tower.TowerType>(sku) != (Tower.TowerType)(-1) );
    }
    public bool IsBoostSku( string sku )
    {
        return ( sku.Contains( BoostSuffix ) &&
                 GetEnumFromSku<Boost.BoostType>(sku) != (Boost.BoostType)(-1));
    }
    public bool IsAbilitySku( string sku )
    {
        return ( sku.Contains( AbilitySuffix ) &&
                 this.GetEnumFromSku<Ability.AbilityType>(sku) != (Ability.AbilityType)(-1));
    }
    public bool IsSlotSku( string sku )
    {
        return ( sku.Contains( SlotSuffix ) && 
				 this.GetEnumFromSku<Slots>(sku) != (Slots)(-1) );
    }
    public bool IsCrystalSku( string sku )
    {
        // Any sku containing "crystal_purchase" matches, so all five pack constants pass; no enum
        // is parsed.
        return ( sku.Contains("crystal_purchase"));
    }
    public bool IsPropSku(string sku)
    {
        return ( sku.Contains(PropSuffix) &&
				 this.GetEnumFromSku<EditorPropType>(sku) != (EditorPropType)(-1) );
    }
    public bool IsThemeSku(string sku)
    {
        return ( sku.Contains( ThemeSuffix ) &&
				 this.GetEnumFromSku<Themes>(sku) != (Themes)(-1) );
    }
    
    public T GetTypeFromSku<T>( string sku )
    {
        // Every suffix branch makes the same GetEnumFromSku call, so T alone decides the result.
        // The chain only separates skus with a known suffix from all others, which are logged and
        // return default(T). For example, "crystal_purchase_01" reaches the error branch.
        T type = default(T);
        
        if(sku.Contains(DragonSuffix))
        {
            type = GetEnumFromSku<T>(sku);
        }
        else if(sku.Contains(BoostSuffix))
        {
            type = GetEnumFromSku<T>(sku);
        }
        else if(sku.Contains(AbilitySuffix))
        {
            type = GetEnumFromSku<T>(sku);
        }
        else if(sku.Contains(SlotSuffix))
        {
            type = GetEnumFromSku<T>(sku);
        }
        else if(sku.Contains(PropSuffix))
        {
            type = GetEnumFromSku<T>(sku);
        }
        else if(sku.Contains(ThemeSuffix))
        {
            type = GetEnumFromSku<T>(sku);
        }
        else
        {
            Debug.LogError( "couldn't find type from sku: " + sku );
        }
        
        return type;
    }

    //private functions
	private T GetEnumFromSku<T>( string sku )
    {
        // Takes everything before the last underscore as the member name and parses it ignoring
        // case: "creep_crow_editorprop" gives "creep_crow", and "fire_dragon" gives Fire. A sku
        // with no underscore returns default(T).
        T type = default(T);

        int suffixIdx = sku.LastIndexOf( '_' );

        if( suffixIdx != -1 )
        {
            string typeString = sku.Substring( 0, suffixIdx );
            type = (T)System.Enum.Parse( typeof( T ), typeString, true );
        }

        return type;
    }

}
