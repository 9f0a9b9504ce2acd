/*
 * Tags a grid cell with an editor prop type. It also turns a grid's tagged cells into a bit mask
 * with one bit per type, and turns that mask back into translated names.
 */
using UnityEngine;

public class LevelEditorFeature : MonoBehaviour
{
    public EpicDragonsStoreProductStock.EditorPropType m_Type = EpicDragonsStoreProductStock.EditorPropType.rune_stone;
    
    const string PropPrefix = "Prop_";
    
    public static int GetFeatureFlags( AceGrid grid )
    {
        int result = 0;
        var features = grid.GetNumCellsWithComponent<LevelEditorFeature>();
        
        for ( int i = 0; i < features.Count; ++i )
        {
            // A type value of 3 sets bit 8. Several cells of the same type share a single bit.
            result |= ( 1 << (int)features[i].m_Type );
        }
        
        return result;
    }
    
    public static string GetFeatureNamesFromFlags( int flags )
    {
        string result = string.Empty;
        
        for ( int i = 0; i < (int)EpicDragonsStoreProductStock.EditorPropType.NUM_PROP_TYPES; ++i )
        {
            if ( ( 1 << i & flags ) != 0 )
            {
                // Each set bit below NUM_PROP_TYPES adds its type's translated Prop_ name, one per
                // line.
                result += AceTranslator.Translate( PropPrefix + (EpicDragonsStoreProductStock.EditorPropType)i ) + "\n";
            }
        }
        
        return result;
    }
}
