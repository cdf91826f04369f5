/*
 * Holds the analysis results attached to one beam: the beam, a list of parameters along its edge,
 * its load- and mass-combination results and a steel design result. CreateElementEndParams turns
 * the parameters into element-end parameters, and the beam's edge is evaluated at both parameter
 * lists to give 3D points. All three derived lists are computed lazily on first read and then
 * cached. Instances are built only through the nested DeserializationProxy, which calls the
 * private constructor once it has read a beam and at least one parameter.
 */
using NorroRex.ModelObjects.General;
using NorroRex.ModelObjects.Load;
using NorroRex.ModelObjects.Structural;
using NorroRex.Serialization;
using System;
using System.Collections.Generic;
using System.Linq;
using NorroRex.Constants;

namespace NorroRex.ModelObjects.Result
{
	public class BeamResult : ModelObject, IStructuralResult, IModelObject
	{
		private readonly ModObjRef<Beam> _beam;
		private readonly ModObjRefList<LoadCombinationResult> _loadCombRes;
		private readonly ModObjRefList<MassCombinationResult> _massCombRes;
		private readonly ModObjRef<DesignSteelBeam> _designSteelBeam;

		public Beam Beam { get => _beam; }
		public DesignSteelBeam DesignSteelBeam { get => _designSteelBeam; }

		public IStructuralObject StructuralObject => Beam;
		/// <summary>
		/// Starts as an empty list, so the parameterless constructor yields a list. The full
		/// constructor replaces it with the caller's list, which may be null; that is why the point
		/// getters guard against null.
		/// </summary>
		public IReadOnlyList<double> Parameters { get; } = new List<double>();
		
		private IReadOnlyList<double> _elementEndParameters;
		public IReadOnlyList<double> ElementEndParameters
		{
			get
			{
				// Computed once and cached. Parameters is assigned only in the constructor, so the
				// cached list stays in step with it.
				if (_elementEndParameters == null)
				{
					_elementEndParameters = CreateElementEndParams(Parameters);
				}

				return _elementEndParameters;
			}
		}

		public IReadOnlyList<LoadCombinationResult> LoadCombinationResults
		{
			get { return _loadCombRes; }
		}

		public IReadOnlyList<MassCombinationResult> MassCombinationResults
		{
			get { return _massCombRes; }
		}

		/// <summary>
		/// Duplicates every interior parameter so that each element gets its own start and end
		/// value. For example, [0, 0.5, 1] becomes [0, 0.5, 0.5, 1], read as the pairs (0, 0.5) and
		/// (0.5, 1). An empty input gives an empty list, and a single value is returned alone
		/// because index 0 is tested first.
		/// </summary>
		public static List<double> CreateElementEndParams(IReadOnlyList<double> simpleParams)
		{
			// The capacity is 2(n-1), which is the exact output size when n >= 2. Math.Max keeps
			// it from going negative when n is 0.
			var result = new List<double>(Math.Max(0, (simpleParams.Count - 1) * 2));

			for (int i = 0; i < simpleParams.Count; i++)
			{
				if (i == 0)
				{
					result.Add(simpleParams[i]);
				}
				else if (i == simpleParams.Count - 1)
				{
					result.Add(simpleParams[i]);
				}
				else
				{
					result.Add(simpleParams[i]);
					result.Add(simpleParams[i]);
				}
			}

			return result;
		}

		private IReadOnlyList<MathObjects.Point3D> _points;

		public IReadOnlyList<MathObjects.Point3D> GetResultPoints
		{
			get
			{
				if (_points == null)
				{
					var currGeomEndPoints = new List<MathObjects.Point3D>();

					foreach (var p in Parameters ?? Enumerable.Empty<double>())
					{
						// A parameter is dropped when the beam or its edge is null or the
						// evaluation fails. The point list can therefore be shorter than
						// Parameters, and its indices may not line up with it.
						if(Beam?.Edge?.EvaluateEdgeAtParameter(out MathObjects.Point3D pt, p) == true)
						{
							currGeomEndPoints.Add(pt);
						}
					}

					_points = currGeomEndPoints;
				}

				return _points;
			}
		}

		private IReadOnlyList<MathObjects.Point3D> _elementEndpoints;

		public IReadOnlyList<MathObjects.Point3D> ElementEndpoints
		{
			get
			{
				if (_elementEndpoints == null)
				{
					var currGeomEndPoints = new List<MathObjects.Point3D>();

					foreach (var p in ElementEndParameters ?? Enumerable.Empty<double>())
					{
						if (Beam?.Edge?.EvaluateEdgeAtParameter(out MathObjects.Point3D pt, p) == true)
						{
							currGeomEndPoints.Add(pt);
						}
					}

					_elementEndpoints = currGeomEndPoints;
				}

				return _elementEndpoints;
			}
		}

		/// <summary>
		/// Creates the empty reference holders. The full constructor chains here before filling
		/// them.
		/// </summary>
		private BeamResult()
		{
			_beam = new ModObjRef<Beam>(this, eReferenceType.eNotSet);
			_loadCombRes = new ModObjRefList<LoadCombinationResult>(this, eReferenceType.eNotSet, 0);
			_massCombRes = new ModObjRefList<MassCombinationResult>(this, eReferenceType.eNotSet, 0);
			_designSteelBeam = new ModObjRef<DesignSteelBeam>(this, eReferenceType.eNotSet);
		}

		private BeamResult(Beam beam, IReadOnlyList<double> parameters, IReadOnlyList<LoadCombinationResult> loadCombinationResults, IReadOnlyList<MassCombinationResult> massCombinationResults, DesignSteelBeam designSteelBeam, Guid instanceGuid, Guid ownerGuid) : this()
        {
			_beam.Set(beam);
			Parameters = parameters;
			_loadCombRes.AddMultiple(loadCombinationResults);
			_massCombRes.AddMultiple(massCombinationResults);
			_designSteelBeam.Set(designSteelBeam);
			InstanceGuid = instanceGuid;
			OwnerGuid = ownerGuid;
		}

		public IModelObject OriginObject => StructuralObject;

		public override bool IsValid()
        {
			return Beam != null && Parameters.Count > 0;
        }

		public override void Serialize(ISerializer serializer)
		{
		}

		public class DeserializationProxy : CSModelObjectProxy<BeamResult>
		{
			public Beam Beam { get; set; }
			public List<double> Params { get; set; } = new List<double>();

			public DesignSteelBeam DesignSteelBeam { get; set; }

			public List<LoadCombinationResult> LoadCombinationResults { get; set; } = new List<LoadCombinationResult>();
			public List<MassCombinationResult> MassCombinationResults { get; set; } = new List<MassCombinationResult>();

			protected override bool IsSetDerived { get => Params.Count > 0 && Beam != null; }

			protected override BeamResult DeserializeDerived()
			{
				return new BeamResult(Beam, Params, LoadCombinationResults, MassCombinationResults, this.DesignSteelBeam, InstanceGuid, OwnerGuid);
			}
		}
	}
}
