/*
 * Describes a named load combination together with the analysis options that apply to it. The
 * combination does not store its terms itself: LoadCombItems, LoadCases and LoadModifiers are
 * recomputed on every access from the LoadCombItem objects that hold an owned-by reference to it.
 * It owns its ResultSettings through an eOwn reference. Most analysis flags are get-only and
 * receive values only through the private constructor, which the nested proxy calls when a
 * combination is deserialized.
 */
using NorroRex.Constants;
using NorroRex.ModelObjects.Calculation.Analysis;
using NorroRex.ModelObjects.General;
using NorroRex.Serialization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace NorroRex.ModelObjects.Load
{
    public class LoadCombination : ModelObject, ILoadCombination
    {
        private readonly ModObjRef<ResultSettings> _resultSettings;

        public string Name { get; set; } = "";

        public LoadCombinationType Type { get; set; } = LoadCombinationType.ULS_Other;

        public bool Calculate { get; set; } = true;

        public bool Generated { get; }

        public bool FirstOrder { get; set; }
        public bool SecondOrder { get; set; }
        public bool Stability { get; }
        /// <summary>
        /// EigenValueNum can never hold a negative value, so this is the same as EigenValueNum &gt;
        /// 0.
        /// </summary>
        public bool EigenValue => EigenValueNum == 0 ? false : true;
        public bool DynamicEigenValue { get; }
        public bool BucklingSensitivity { get; set; }
        public bool ImperfectionSensitivity { get; }

        private int _eigenValueNum;

        public int EigenValueNum
        {
            get => _eigenValueNum;
            // Negative counts are clamped, so setting -3 stores 0 and turns EigenValue off.
            set => _eigenValueNum = value >= 0 ? value : 0;
        }
        public int DynamicEigenValueNum { get; }
        public bool ConStiffness { get; }
        public bool ConSjIniOrSjSd { get; }
        public int BucklingInx { get; }
        public bool GeneratedEQRes { get; }
        public bool NotionalLoad { get; }
        public NotionalLoadDir NotionalLoadDir { get; }
        public ResultSettings ResultSettings { get => _resultSettings; set => _resultSettings.Set(value); }
        public OperationalLevel OperationalLevel { get; }
        public bool UseEffectiveSectionProperties { get; }

        /// <summary>
        /// Recomputed on each read from the items whose owned-by reference points here, so an item
        /// is attached by constructing it with this combination.
        /// </summary>
        public List<LoadCombItem> LoadCombItems => GetBackRefHoldersWhere<LoadCombItem>(eReferenceType.eOwnedBy);

        /// <summary>
        /// Each read queries the items again, and an item whose load case is unset contributes a
        /// null entry.
        /// </summary>
        public List<LoadCase> LoadCases => LoadCombItems.Select(item => item.LoadCase).ToList();

        public List<double> LoadModifiers => LoadCombItems.Select(item => item.Modifier).ToList();

        private LoadCombination()
        {
            _resultSettings = new ModObjRef<ResultSettings>(this, eReferenceType.eOwn);
        }

        public LoadCombination(string name = "", LoadCombinationType loadCombinationType = LoadCombinationType.ULS_Other) : this()
        {
            this.Name = name;
            this.Type = loadCombinationType;
        }

        /// <summary>
        /// Called by DeserializationProxy. It is the only way to give values to the get-only flags,
        /// and the EigenValueNum setter still clamps a negative incoming count to 0.
        /// </summary>
        private LoadCombination(string name, LoadCombinationType type, bool generated, bool calculate, bool firstOrder, bool secondOrder, bool stability, bool dynamicEigenValue, bool bucklingSensitivity, bool imperfectionSensitivity, int eigenValueNum, int dynamicEigenValueNum, bool conStiffness, bool conSjIniOrSjSd, int bucklingInx, bool generatedEQRes, bool notionalLoad, NotionalLoadDir notionalLoadDir, ResultSettings analysisResultsID, OperationalLevel operationalLevel, bool useEffectiveSectionProperties,  Guid instanceGuid, Guid ownerGuid) : this()
        {
            this.Name = name;
            this.Type = type;
            this.Generated = generated;
            this.Calculate = calculate;
            this.FirstOrder = firstOrder;
            this.SecondOrder = secondOrder;
            this.Stability = stability;
            this.DynamicEigenValue = dynamicEigenValue;
            this.BucklingSensitivity = bucklingSensitivity;
            this.ImperfectionSensitivity = imperfectionSensitivity;
            this.EigenValueNum = eigenValueNum;
            this.DynamicEigenValueNum = dynamicEigenValueNum;
            this.ConStiffness = conStiffness;
            this.ConSjIniOrSjSd = conSjIniOrSjSd;
            this.BucklingInx = bucklingInx;
            this.GeneratedEQRes = generatedEQRes;
            this.NotionalLoad = notionalLoad;
            this.NotionalLoadDir = notionalLoadDir;
            this.ResultSettings = analysisResultsID;
            this.OperationalLevel = operationalLevel;
            this.UseEffectiveSectionProperties = useEffectiveSectionProperties;
            this.InstanceGuid = instanceGuid;
            this.OwnerGuid = ownerGuid;
        }

        public override bool IsValid()
        {
            // A Type whose underlying value is 0 marks the combination as invalid. Any other value
            // passes, whatever terms the combination has.
            return this.Type == 0 ? false : true;
        }

        public override void Serialize(ISerializer serializer)
        {
            serializer.Serialize(this);
        }

        public override string ToString()
        {

            StringBuilder factorStr = new StringBuilder();
            foreach (var item in GetBackRefHoldersWhere<LoadCombItem>(eReferenceType.eOwnedBy))
            {
                factorStr.Append(item.ToString() + " + ");
            }
            // Each term is followed by " + ", so removing the last three characters drops the
            // trailing separator and gives, for example, "C1 ULS_Other = 1.35 * G + 1.5 * Q". With
            // no items the length check skips the removal, and the text ends in " = ".
            if (factorStr.Length >= 3)
                factorStr.Remove(factorStr.Length - 3, 3);

            return this.Name + " " + this.Type.ToString() + " = " + factorStr;
        }

        public class DeserializationProxy : CSModelObjectProxy<LoadCombination>
        {
            public ResultSettings ResultSettings { get; set; }

            public string Name { get; set; }
            public LoadCombinationType Type { get; set; }
            public bool Generated { get; set; }
            public bool Calculate { get; set; }
            public bool FirstOrder { get; set; }
            public bool SecondOrder { get; set; }
            public bool Stability { get; set; }
            public bool EigenValue
            {
                get => EigenValueNum > 0;
                // While EigenValueNum still holds its -1 marker, assigning true gives 10
                // eigenvalues and false gives 0. Once a count is present, the flag leaves it
                // unchanged. If EigenValueNum is assigned after the flag, that explicit count
                // replaces the derived one.
                set => EigenValueNum = EigenValueNum != -1 ? EigenValueNum : value ? 10 : 0;
            }
            public bool DynamicEigenValue { get; set; }
            public bool BucklingSensitivity { get; set; }
            public bool ImperfectionSensitivity { get; set; }

            /// <summary>
            /// If neither property is supplied, -1 reaches the constructor and the EigenValueNum
            /// setter turns it into 0.
            /// </summary>
            public int EigenValueNum { get; set; } = -1;
            public int DynamicEigenValueNum { get; set; }
            public bool ConStiffness { get; set; }
            public bool ConSjIniOrSjSd { get; set; }
            public int BucklingInx { get; set; }
            public bool GeneratedEQRes { get; set; }
            public bool NotionalLoad { get; set; }
            public NotionalLoadDir NotionalLoadDir { get; set; }

            public OperationalLevel OperationalLevel { get; set; }
            public bool UseEffectiveSectionProperties { get; set; }

            /// <summary>
            /// Unlike LoadCombItem's proxy, this one requires no derived field to be set.
            /// </summary>
            protected override bool IsSetDerived => true;

            protected override LoadCombination DeserializeDerived()
            {
                // The proxy's EigenValue is not passed on, because the combination derives it from
                // EigenValueNum.
                return new LoadCombination(Name, Type, Generated, Calculate, FirstOrder, SecondOrder, Stability, DynamicEigenValue,
                    BucklingSensitivity, ImperfectionSensitivity, EigenValueNum, DynamicEigenValueNum, ConStiffness, ConSjIniOrSjSd,
                    BucklingInx, GeneratedEQRes, NotionalLoad, NotionalLoadDir, ResultSettings, OperationalLevel, UseEffectiveSectionProperties,
                    InstanceGuid, OwnerGuid)
                {
                    ResultSettings = this.ResultSettings
                };
            }
        }
    }
}
