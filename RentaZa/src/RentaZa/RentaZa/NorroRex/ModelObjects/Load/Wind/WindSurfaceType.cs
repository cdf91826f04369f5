/*
 * Wind surface shapes take 1 to 15 without gaps, while Wind_SurfTypeUser is 0 and so the value of
 * any unassigned field.
 */
namespace NorroRex.ModelObjects.Load.Wind {
    public enum
        WindSurfaceType {
        /// <summary>
        /// Each member carries an explicit number, so reordering these lines changes no value.
        /// </summary>
        Wind_SurfTypeUser = 0,
        EN1991_1_4_RectBuildWalls = 1,
        EN1991_1_4_FlatRoofsSharpEaves = 2,
        EN1991_1_4_FlatRoofsParapets = 3,
        EN1991_1_4_FlatRoofsCurvedEaves = 4,
        EN1991_1_4_FlatRoofsMansardEaves = 5,
        EN1991_1_4_MonopitchRoofs = 6,
        EN1991_1_4_DuopitchRoofs = 7,
        EN1991_1_4_HippedRoofs = 8,
        EN1991_1_4_MultispanRoofsMonopitch = 9,
        EN1991_1_4_MultispanRoofsDuopitch = 10,
        EN1991_1_4_VaultedRoofs = 11,
        EN1991_1_4_Domes = 12,
        EN1991_1_4_CanopyRoofs = 13,
        EN1991_1_4_FreeStandingWalls = 14,
        EN1991_1_4_Signboards = 15
    }
}
