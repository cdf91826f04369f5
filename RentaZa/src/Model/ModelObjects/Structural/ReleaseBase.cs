/*
 * Holds seven stiffness values, for three translations, three rotations and one W term, in the
 * units noted on the fields. Every value is stored as its absolute value, and each one has a
 * companion type that reads it as Free (0), Fix (+∞) or otherwise Elastic. A new instance is fixed
 * in every component. The nested proxy uses NaN as a "not yet read" marker, so that the first
 * value set for a component is kept. It hands back the release only when the result is valid,
 * which means a name is present and no component is NaN.
 */
namespace NorroRex.ModelObjects.Structural
{
    using System;

    using NorroRex.Constants;
    using NorroRex.ModelObjects.General;
    using NorroRex.Serialization;
    using RentaZa.Serialization.SerializationAtrributes;

    public abstract class ReleaseBase : ModelObject, IName
    {
        /// <summary>
        /// Defaults of +∞ make a freshly created instance read as Fix in every component.
        /// </summary>
        private double _x = double.PositiveInfinity; // unit: kN/mm
        private double _y = double.PositiveInfinity; // unit: kN/mm
        private double _z = double.PositiveInfinity; // unit: kN/mm
        private double _xx = double.PositiveInfinity; // unit: kNm/rad
        private double _yy = double.PositiveInfinity; // unit: kNm/rad
        private double _zz = double.PositiveInfinity; // unit: kNm/rad
        private double _w = double.PositiveInfinity; // unit: kNm^2/(rad/m)

        /// <summary>
        /// Math.Abs drops the sign: −5 is stored as 5, −∞ becomes +∞ (Fix), and NaN stays NaN.
        /// </summary>
        public virtual double X
        {
            get => this._x;
            set => this._x = Math.Abs(value);
        }

        /// <summary>
        /// Exact comparisons: 0 gives Free, +∞ gives Fix, and anything else is Elastic, e.g. 12.5;
        /// NaN also reports Elastic because both comparisons are false.
        /// </summary>
        public virtual eReleaseType X_type
        {
            get
            {
                if (this.X == 0)
                {
                    return eReleaseType.Free;
                }
                else if (this.X == double.PositiveInfinity)
                {
                    return eReleaseType.Fix;
                }
                    return eReleaseType.Elastic;
            }
            // Only Fix and Free change the value; setting Elastic leaves it as it is, so a
            // component at 0 or +∞ keeps reading Free or Fix.
            set
            {
                if (value == eReleaseType.Fix)
                {
                    this.X = double.PositiveInfinity;
                }
                else if (value == eReleaseType.Free)
                {
                    this.X = 0;
                }
            }
        }

        public virtual double Y
        {
            get => this._y;
            set => this._y = Math.Abs(value);
        }

        /// <summary>
        /// Same classification rules as X_type, applied to Y.
        /// </summary>
        public virtual eReleaseType Y_type
        {
            get
            {
                if (this.Y == 0)
                {
                    return eReleaseType.Free;
                }
                else if (this.Y == double.PositiveInfinity)
                {
                    return eReleaseType.Fix;
                }
                    return eReleaseType.Elastic;
            }
            set
            {
                if (value == eReleaseType.Fix)
                {
                    this.Y = double.PositiveInfinity;
                }
                else if (value == eReleaseType.Free)
                {
                    this.Y = 0;
                }
            }
        }

        public virtual double Z
        {
            get => this._z;
            set => this._z = Math.Abs(value);
        }

        /// <summary>
        /// Same classification rules as X_type, applied to Z.
        /// </summary>
        public virtual eReleaseType Z_type
        {
            get
            {
                if (this.Z == 0)
                {
                    return eReleaseType.Free;
                }
                else if (this.Z == double.PositiveInfinity)
                {
                    return eReleaseType.Fix;
                }
                    return eReleaseType.Elastic;
            }
            set
            {
                if (value == eReleaseType.Fix)
                {
                    this.Z = double.PositiveInfinity;
                }
                else if (value == eReleaseType.Free)
                {
                    this.Z = 0;
                }
            }
        }

        public virtual double XX
        {
            get => this._xx;
            set => this._xx = Math.Abs(value);
        }

        /// <summary>
        /// Same classification rules as X_type, applied to XX.
        /// </summary>
        public virtual eReleaseType XX_type
        {
            get
            {
                if (this.XX == 0)
                {
                    return eReleaseType.Free;
                }
                else if (this.XX == double.PositiveInfinity)
                {
                    return eReleaseType.Fix;
                }
                    return eReleaseType.Elastic;
            }
            set
            {
                if (value == eReleaseType.Fix)
                {
                    this.XX = double.PositiveInfinity;
                }
                else if (value == eReleaseType.Free)
                {
                    this.XX = 0;
                }
            }
        }

        public virtual double YY
        {
            get => this._yy;
            set => this._yy = Math.Abs(value);
        }

        /// <summary>
        /// Same classification rules as X_type, applied to YY.
        /// </summary>
        public virtual eReleaseType YY_type
        {
            get
            {
                if (this.YY == 0)
                {
                    return eReleaseType.Free;
                }
                else if (this.YY == double.PositiveInfinity)
                {
                    return eReleaseType.Fix;
                }
                    return eReleaseType.Elastic;
            }
            set
            {
                if (value == eReleaseType.Fix)
                {
                    this.YY = double.PositiveInfinity;
                }
                else if (value == eReleaseType.Free)
                {
                    this.YY = 0;
                }
            }
        }

        public virtual double ZZ
        {
            get => this._zz;
            set => this._zz = Math.Abs(value);
        }

        /// <summary>
        /// Same classification rules as X_type, applied to ZZ.
        /// </summary>
        public virtual eReleaseType ZZ_type
        {
            get
            {
                if (this.ZZ == 0)
                {
                    return eReleaseType.Free;
                }
                else if (this.ZZ == double.PositiveInfinity)
                {
                    return eReleaseType.Fix;
                }
                    return eReleaseType.Elastic;
            }
            set
            {
                if (value == eReleaseType.Fix)
                {
                    this.ZZ = double.PositiveInfinity;
                }
                else if (value == eReleaseType.Free)
                {
                    this.ZZ = 0;
                }
            }
        }

        /// <summary>
        /// Same absolute-value rule as the other components, in the W units of the field.
        /// </summary>
        public virtual double W
        {
            get => this._w;
            set => this._w = Math.Abs(value);
        }

        public virtual eReleaseType W_type
        {
            get
            {
                if (this.W == 0)
                {
                    return eReleaseType.Free;
                }
                else if (this.W == double.PositiveInfinity)
                {
                    return eReleaseType.Fix;
                }
                return eReleaseType.Elastic;
            }
            set
            {
                if (value == eReleaseType.Fix)
                {
                    this.W = double.PositiveInfinity;
                }
                else if (value == eReleaseType.Free)
                {
                    this.W = 0;
                }
            }
        }

        /// <summary>
        /// Starts empty, so IsValid fails until a name is given; a null name makes IsValid throw on
        /// Length.
        /// </summary>
        public virtual string Name { get; set; } = "";

        public ReleaseBase()
        {
        }

        /// <summary>
        /// Values go through the property setters, so negative arguments are stored as their
        /// absolute values.
        /// </summary>
        public ReleaseBase(string name, double x, double y, double z, double xX, double yY, double zZ, double w)
        {
            this.Name = name;
            this.X = x;
            this.Y = y;
            this.Z = z;
            this.XX = xX;
            this.YY = yY;
            this.ZZ = zZ;
            this.W = w;
        }

        /// <summary>
        /// Infinite values are allowed, since +∞ means Fix; only NaN in any component or an empty
        /// name makes the release invalid.
        /// </summary>
        public override bool IsValid()
        {
            return this.Name.Length > 0 && !double.IsNaN(this.X) && !double.IsNaN(this.Y) && !double.IsNaN(this.Z)
                && !double.IsNaN(this.XX) && !double.IsNaN(this.YY) && !double.IsNaN(this.ZZ) && !double.IsNaN(this.W);
        }

        public override string ToString()
        {
            return this.Name + " X=" + this.X.ToString(Values.NumericFormat) + " kN/mm Y="
                + this.Y.ToString(Values.NumericFormat) + " kN/mm Z="
                + this.Z.ToString(Values.NumericFormat) + " kN/mm XX="
                + this.XX.ToString(Values.NumericFormat) + " kNm/rad YY="
                + this.YY.ToString(Values.NumericFormat) + " kNm/rad ZZ="
                + this.ZZ.ToString(Values.NumericFormat) + " kNm/rad W="
                + this.W.ToString(Values.NumericFormat) + " kNm2/(rad/m) "
                + this.InstanceGuid.ToString();
        }

        /// <summary>
        /// Gathers the fields of a T during deserialization, with NaN marking components that have
        /// not been read yet.
        /// </summary>
        public abstract class DeserializationProxyBase<T> : CSModelObjectProxy<T> where T : ReleaseBase, new()
        {
            protected override bool IsSetDerived
            {
                // The release counts as set only when it passes IsValid, which needs a name and no
                // remaining NaN.
                get { return this.release?.IsValid() ?? false; }
            }

            /// <summary>
            /// The release getter is virtual and dispatches to the derived override, whose
            /// initializer has already run; a subclass must therefore supply a non-null instance
            /// there.
            /// </summary>
            public DeserializationProxyBase()
            {
                this.release.X = double.NaN;
                this.release.Y = double.NaN;
                this.release.Z = double.NaN;
                this.release.XX = double.NaN;
                this.release.YY = double.NaN;
                this.release.ZZ = double.NaN;
                this.release.W = double.NaN;
            }

            /// <summary>
            /// The GUIDs are copied even when the result is discarded; null is returned when IsSet
            /// is false.
            /// </summary>
            protected override T DeserializeDerived()
            {
                this.release.InstanceGuid = this.InstanceGuid;
                this.release.OwnerGuid = this.OwnerGuid;
                if (this.IsSet)
                {
                    return this.release;
                }
                return null;
            }

            protected virtual T release { get; set; }

            public string Name
            {
                get { return this.release.Name; }
                set { this.release.Name = value; }
            }

            /// <summary>
            /// Only the first value is accepted: after X=3 a later X=7 leaves 3. A Fix or Free type
            /// set earlier has already replaced the NaN, so a later value is ignored too.
            /// </summary>
            public double X
            {
                get { return this.release.X; }
                set { this.release.X = double.IsNaN(this.release.X) ? value : this.release.X; }
            }

            public double Y
            {
                get { return this.release.Y; }
                set { this.release.Y = double.IsNaN(this.release.Y) ? value : this.release.Y; }
            }

            public double Z
            {
                set { this.release.Z = double.IsNaN(this.release.Z) ? value : this.release.Z; }
                get { return this.release.Z; }
            }

            public double XX
            {
                set { this.release.XX = double.IsNaN(this.release.XX) ? value : this.release.XX; }
                get { return this.release.XX; }
            }

            public double YY
            {
                set { this.release.YY = double.IsNaN(this.release.YY) ? value : this.release.YY; }
                get { return this.release.YY; }
            }

            public double ZZ
            {
                set { this.release.ZZ = double.IsNaN(this.release.ZZ) ? value : this.release.ZZ; }
                get { return this.release.ZZ; }
            }

            public double W
            {
                set { this.release.W = double.IsNaN(this.release.W) ? value : this.release.W; }
                get { return this.release.W; }
            }

            /// <summary>
            /// Fix or Free overwrites the NaN marker and locks the component, while Elastic leaves
            /// NaN so that a following X value is still taken.
            /// </summary>
            public eReleaseType X_type
            {
                get { return this.release.X_type; }
                set { this.release.X_type = value; }
            }

            public eReleaseType Y_type
            {
                get { return this.release.Y_type; }
                set { this.release.Y_type = value; }
            }

            public eReleaseType Z_type
            {
                get { return this.release.Z_type; }
                set { this.release.Z_type = value; }
            }

            public eReleaseType XX_type
            {
                get { return this.release.XX_type; }
                set { this.release.XX_type = value; }
            }

            public eReleaseType YY_type
            {
                get { return this.release.YY_type; }
                set { this.release.YY_type = value; }
            }

            public eReleaseType ZZ_type
            {
                get { return this.release.ZZ_type; }
                set { this.release.ZZ_type = value; }
            }

            public eReleaseType W_type
            {
                get { return this.release.W_type; }
                set { this.release.W_type = value; }
            }
        }
    }
}
