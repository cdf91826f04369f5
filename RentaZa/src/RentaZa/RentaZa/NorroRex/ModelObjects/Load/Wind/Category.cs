/*
 * Values 0 to 4 equal those of eterrainCategory Zero to IV, so casting between the two keeps the
 * category; values 5 to 10 have no counterpart there.
 */
namespace NorroRex.ModelObjects.Load.Wind {
    public enum Category {
        EN1991_1_4_Terrain0 = 0,
        EN1991_1_4_TerrainI = 1,
        EN1991_1_4_TerrainII = 2,
        EN1991_1_4_TerrainIII = 3,
        EN1991_1_4_TerrainIV = 4,
        EN1991_1_4_TerrainGermanNAI = 5,
        EN1991_1_4_TerrainGermanNAII = 6,
        EN1991_1_4_TerrainGermanNAIII = 7,
        EN1991_1_4_TerrainUKSea = 8,
        EN1991_1_4_TerrainUKCountry = 9,
        EN1991_1_4_TerrainUKCity = 10
    }
}
