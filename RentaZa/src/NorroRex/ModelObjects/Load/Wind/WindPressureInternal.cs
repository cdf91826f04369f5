/*
 * Holds internal wind pressure data as six parallel lists, where the entries at one index across
 * Type, Cpi, Mu, HD, ReferenceCpe and Fraction together describe one case.
 * WindPressureInternalObjects offers the same data row by row. Its getter first checks through
 * IsValid that all six lists have the same length, then zips them into row objects. Its setter
 * splits a row list back into six new lists. Serialize hands the whole object to the given
 * serializer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NorroRex.ModelObjects.General;
using NorroRex.Serialization;
using RentaZa.Serialization.SerializationAtrributes;

namespace NorroRex.ModelObjects.Load.Wind
{
    /// <summary>
    /// Model object class for storing wind pressure -
    /// internal, based by EC-1-4, section 7.2.9.
    /// </summary>
    [CustomSerializedName("WINDPRESS_INT")]
    public class WindPressureInternal : ModelObjectWithName
    {
        /// <summary>
        /// Defaults to an empty string, so a new object never carries a null name.
        /// </summary>
        [CustomSerializedName("WINDPRESS_INT_Name")]
        public override string Name { get; set; } = "";
        [CustomSerializedName("WINDPRESS_INT_Type")]
        public IList<int> Type { get; set; }
        [CustomSerializedName("WINDPRESS_INT_Cpi")]
        public IList<double> Cpi { get; set; }
        [CustomSerializedName("WINDPRESS_INT_Mu")]
        public IList<double> Mu { get; set; }
        [CustomSerializedName("WINDPRESS_INT_HD")]
        public IList<double> HD { get; set; }
        [CustomSerializedName("WINDPRESS_INT_RefCpe")]
        public IList<double> ReferenceCpe { get; set; }
        [CustomSerializedName("WINDPRESS_INT_Fraction")]
        public IList<double> Fraction { get; set; }
        [CustomSerializedName("WINDPRESS_INT_HasAlternative")]
        public bool HasAlternative { get; set; }

        /// <inheritdoc/>
        public WindPressureInternal()
        {
            // All six lists start empty, so a fresh object is valid and the row view returns an
            // empty list rather than null.
            Type = new List<int>();
            Mu = new List<double>();
            HD = new List<double>();
            Cpi = new List<double>();
            Fraction = new List<double>();
            ReferenceCpe = new List<double>();
        }

        /// <summary>
        /// Returns the wind pressure coefficients using an alternative format
        /// </summary>
        /// <remarks>
        /// If the object is not valid returns null
        /// </remarks>
        public IReadOnlyList<WindPressureInternalObject> WindPressureInternalObjects
        {
            get
            {
                // Lists of unequal length give null instead of a partial result. ToList
                // materializes the lazy sequence, so the caller gets a snapshot that later edits
                // to the column lists do not change.
                return IsValid() ? GetWindPressureInternalEnumerator().ToList() : null;
            }
            set
            {
                SetWindPressureInternalObjects(value);
            }
        }

        /// <summary>
        /// Returns an enumerator iterating through a sequence
        /// of the wind pressure coefficients.
        /// </summary>
        private IEnumerable<WindPressureInternalObject> GetWindPressureInternalEnumerator()
        {
            using (var muEnumerator = Mu.GetEnumerator())
            using (var hdEnumerator = HD.GetEnumerator())
            using (var cpiEnumerator = Cpi.GetEnumerator())
            using (var typeEnumerator = Type.GetEnumerator())
            using (var fractionEnumerator = Fraction.GetEnumerator())
            using (var referenceCpeEnumerator = ReferenceCpe.GetEnumerator())
            {
                // The loop ends as soon as any list runs out, so unequal lists would be cut to the
                // shortest; the getter avoids that by calling IsValid first. With two entries in
                // each list, the loop yields two objects, index 0 then index 1.
                while (typeEnumerator.MoveNext() &&
                    cpiEnumerator.MoveNext() &&
                    muEnumerator.MoveNext() &&
                    hdEnumerator.MoveNext() &&
                    referenceCpeEnumerator.MoveNext() &&
                    fractionEnumerator.MoveNext())
                {
                    var windPressureInternalObject = new WindPressureInternalObject
                    {
                        Type = typeEnumerator.Current,
                        Cpi = cpiEnumerator.Current,
                        Mu = muEnumerator.Current,
                        HD = hdEnumerator.Current,
                        ReferenceCpe = referenceCpeEnumerator.Current,
                        Fraction = fractionEnumerator.Current
                    };
                    yield return windPressureInternalObject;
                }
            }
        }

        /// <summary>
        /// Sets the wind pressure coefficients using an alternative format. Should contain a valid sequence of objects
        /// with Mu, HD, Cpi and Type defined.
        /// </summary>
        /// <remarks>
        /// If the object sequence is null, throws an <see cref="ArgumentNullException"/>.
        /// </remarks>
        private void SetWindPressureInternalObjects(IReadOnlyList<WindPressureInternalObject> objectList)
        {
            // Each column is rebuilt as a new List from the rows, so earlier lists are replaced
            // rather than edited, and all six end with the same count. A null argument makes
            // Select throw ArgumentNullException.
            Mu = objectList.Select(o => o.Mu).ToList();
            HD = objectList.Select(o => o.HD).ToList();
            Cpi = objectList.Select(o => o.Cpi).ToList();
            Type = objectList.Select(o => o.Type).ToList();
            Fraction = objectList.Select(o => o.Fraction).ToList();
            ReferenceCpe = objectList.Select(o => o.ReferenceCpe).ToList();
        }

        /// <inheritdoc/>
        public override bool IsValid()
        {
            // Only the counts are compared and values are not range-checked. For example, Type
            // with 3 entries and Cpi with 2 returns false.
            return Type.Count == Cpi.Count
                && Type.Count == Mu.Count
                && Type.Count == HD.Count
                && Type.Count == ReferenceCpe.Count
                && Type.Count == Fraction.Count;
        }

        /// <summary>
        /// One row of the parallel lists, built by the enumerator and read back field by field by
        /// the setter.
        /// </summary>
        public class WindPressureInternalObject
        {
            public int Type { get; set; }
            public double Cpi { get; set; }
            public double Mu { get; set; }
            public double HD { get; set; }
            public double ReferenceCpe { get; set; }
            public double Fraction { get; set; }
        }

        /// <inheritdoc/>
        public override void Serialize(ISerializer serializer)
        {
            serializer.Serialize(this);
        }
    }
}
