/*
 * Describes how a model object is drawn: color, line width and line type, plus the object type and
 * attribute it is tied to. Opacity and transparency are not stored but read from and written to
 * the color's alpha byte. The nested proxy always counts as set and rebuilds a style through the
 * private constructor.
 */
using NorroRex.MathObjects;
using NorroRex.Serialization;
using System;

namespace NorroRex.ModelObjects 
{
	public class Style : CSModelObject
	{
		public Color Color { get; set; } = Color.Black;

		public float LineWidth { get; set; } = 1.0f;

		public int LineType { get; }

		public float Opacity
		{
			get => (float)Color.A / 255.0f;
			// Scales to the 0–255 alpha range and rounds, keeping RGB; 0.5 gives 127.5, which
			// rounds to even 128 and reads back as about 0.502.
			set
			{
				var aByte = Math.Max((byte)0, Math.Min((byte)255, (byte)Math.Round(value * 255.0f)));
				Color = new Color(aByte, Color.R, Color.G, Color.B);
			}
		}
		public float Transparency
		{
			get => 1 - Opacity;
			set => Opacity = 1 - value;
		}

		public ObjectType ForObjType { get; }

		public AttributeName ByAttrib { get; }

		public Style() { }

		/// <summary>
		/// Unlike the parameterless constructor, which keeps width 1.0, this one defaults the width
		/// to 0.
		/// </summary>
		public Style(Color color, float lineWidth = 0)
		{
			Color = color;
			LineWidth = lineWidth;
		}

		public Style(Color color, Guid ownerGuid, float lineWidth = 0) : this(color, lineWidth)
		{
			OwnerGuid = ownerGuid;
		}

		private Style(Color color, float lineWidth, int lineType, float transparency,
			ObjectType forObjType, AttributeName byAttrib, Guid instanceGuid, Guid ownerGuid) : this(color, ownerGuid, lineWidth)
		{
			LineType = lineType;
			// Runs after the chained constructor stored Color, so the saved transparency replaces
			// that color's alpha; a proxy with no transparency yields full opacity.
			Transparency = transparency;
			ForObjType = forObjType;
			ByAttrib = byAttrib;
			InstanceGuid = instanceGuid;
			OwnerGuid = ownerGuid;
		}

		public override bool IsValid() => true;

		public override void Serialize(ISerializer serializer)
		{
			serializer.Serialize(this);
		}

		public class DeserializationProxy : CSModelObjectProxy<Style>
		{
			public Color Color { get; set; } = Color.Black;
			public float LineWidth { get; set; } = 1.0f;
			public int LineType { get; set; }
			public float Transparency { get; set; }
			public ObjectType ForObjType { get; set; }
			public AttributeName ByAttrib { get; set; }

			protected override bool IsSetDerived => true;

			protected override Style DeserializeDerived()
			{
				if (IsSet)
				{
					return new Style(Color, LineWidth, LineType, Transparency, 
						ForObjType, ByAttrib, InstanceGuid, OwnerGuid);
				}

				return null;
			}
		}
	}

}
