namespace NorroRex.Constants {
    /// For belastrm, klns kpen az alkalmazand kombincis szablyt hatrozza meg
    /// hogy melyik rszbiztonsgi tnyezt kell a bizonytsnl beszorozni.
    public enum eFireCombinationFacQ1 {
        /// <summary>
        /// 0 is unnamed, so an unassigned field is neither INVALID nor a factor.
        /// </summary>
        INVALID = -1,

        LG_FIRE_Psi11Q1 = 1,

        LG_FIRE_Psi21Q1 = 2
    }
}
