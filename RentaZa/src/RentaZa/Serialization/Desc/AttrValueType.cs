namespace RentaZa.Serialization.Desc {
    /// <summary>
    /// How an attribute's value is stored in data.bin; schema.json names these by name.
    /// </summary>
    public enum AttrValueType {
        /// <summary>
        /// Schema text is parsed by member name, so renaming a member breaks reading existing
        /// schemas.
        /// </summary>
        eINT,
        eFLOAT,
        eDOUBLE,
        eSTRING,
        eGUID,
        eARGB,
        ePNG,
        eINTARR,
        eFLOATARR,
        eDOUBLEARR,
        eSTRINGARR,
        eGUIDARR,
        eENUMARR
    }
}
