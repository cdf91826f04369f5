/*
 * Holds eight float series of a displacement result (X, Y, Z, W, Rx, Ry, Rz and Rxx), built from
 * the nested proxy, whose lists default to empty.
 */
using NorroRex.ModelObjects.General;
using NorroRex.ModelObjects.Load;
using NorroRex.Serialization;
using System;
using System.Collections.Generic;

namespace NorroRex.ModelObjects.Result
{
	public class DisplacementResult : ModelObject
	{
		/// <summary>
		/// Leaves all eight lists null. Only the proxy path, through the other constructor, fills
		/// them.
		/// </summary>
		private DisplacementResult()
		{

		}

		private DisplacementResult(IReadOnlyList<float> x, IReadOnlyList<float> y, IReadOnlyList<float> z, IReadOnlyList<float> w, IReadOnlyList<float> rx, IReadOnlyList<float> ry, IReadOnlyList<float> rz, IReadOnlyList<float> rxx,
			Guid instanceGuid, Guid ownerGuid)
		{
			X = x;
			Y = y;
			Z = z;
			W = w;
			Rx = rx;
			Ry = ry;
			Rz = rz;
			Rxx = rxx;
			InstanceGuid = instanceGuid;
			OwnerGuid = ownerGuid;
		}

		/// <summary>
		/// Unlike the force result, these properties have public setters, so callers can replace a
		/// series after construction.
		/// </summary>
		public IReadOnlyList<float> X { get; set; }
		public IReadOnlyList<float> Y { get; set; }
		public IReadOnlyList<float> Z { get; set; }
		public IReadOnlyList<float> W { get; set; }
		public IReadOnlyList<float> Rx { get; set; }
		public IReadOnlyList<float> Ry { get; set; }
		public IReadOnlyList<float> Rz { get; set; }
		public IReadOnlyList<float> Rxx { get; set; }

		public override bool IsValid()
		{
			return true;
		}

		public override void Serialize(ISerializer serializer)
		{
		}

		public class DeserializationProxy : CSModelObjectProxy<DisplacementResult>
		{
			public List<float> X { get; set; } = new List<float>();
			public List<float> Y { get; set; } = new List<float>();
			public List<float> Z { get; set; } = new List<float>();
			public List<float> W { get; set; } = new List<float>();
			public List<float> Rx { get; set; } = new List<float>();
			public List<float> Ry { get; set; } = new List<float>();
			public List<float> Rz { get; set; } = new List<float>();
			public List<float> Rxx { get; set; } = new List<float>();

			protected override bool IsSetDerived { get => true; }

			protected override DisplacementResult DeserializeDerived()
			{
				// Positional call over eight lists of the same type. Keep it in the constructor's
				// order, because a swap would compile unnoticed.
				return new DisplacementResult(X, Y, Z, W, Rx, Ry, Rz, Rxx, InstanceGuid, OwnerGuid);
			}
		}
	}
}
