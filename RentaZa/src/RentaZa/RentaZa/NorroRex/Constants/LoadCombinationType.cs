namespace NorroRex.Constants {
    /// <summary>
    /// Specifies the type of load combination for serialization.
    /// The value of these parameters specifies the actual type for the load combination.
    /// </summary>
    public enum LoadCombinationType {
        /// <summary>
        /// INVALID is 0 here, so default(LoadCombinationType) is INVALID; many sibling enums use -1
        /// and leave 0 unnamed.
        /// </summary>
        INVALID = 0,
        ULS_STR_PersistentOrTransient = 1,
        ULS_GEO_PersistentOrTransient = 2,
        ULS_EQU_PersistentOrTransient = 3,
        ULS_STRGEO_PersistentOrTransient = 4,
        ULS_Accidental = 5,
        ULS_Seismic = 6,
        ULS_Other = 7,
        SLS_Cheracteristic = 8,
        SLS_Frequent = 9,
        SLS_QuasiPermanent = 10,
        SLS_Seismic = 11,
        SLS_Other = 12
    }
}
