namespace NorroRex.Constants {
    /// <summary>
    /// Mass groups check method
    /// </summary>
    public enum MassGroupType {
        /// <summary>
        /// Shares names with eLoadGroupType but not values: LGType_EN_S is 3 here and 9 there.
        /// </summary>
        LGType_Invalid = 0,

        /// <summary>
        /// EC5: primary analysis eurocode
        /// </summary>
        LGType_EN_P = 1,

        /// <summary>
        /// EC5: transient eurocode
        /// </summary>
        LGType_EN_T = 2,

        /// <summary>
        /// EC5: servicibility eurocode
        /// </summary>
        LGType_EN_S = 3
    }
}
