namespace NorroRex.ModelObjects.General {
    /// <summary>
    /// Reference link type between loading case objects and "Common" objects.
    /// </summary>
    public enum eReferenceType {
        /// <summary>
        /// eNotSet is 0, the default value of an unassigned field of this type.
        /// </summary>
        eNotSet = 0,
        eOwn = 5,
        eOwnedBy = 8,
        /// <summary>
        /// Any reference type: a query value, never stored in a reference.
        /// </summary>
        eAll = 9,
    }
}
