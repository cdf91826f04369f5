using System;
using System.Collections.Generic;

namespace NorroRex.Serialization {
    /// <summary>
    /// Interface define the writing abilities oof a CSDB writer. 
    /// </summary>
    public interface ICSDBWriter {
        /// <summary>
        /// Serializes an attribute.
        /// </summary>
        /// <param name="attrName">Name(identifier) of the attribute</param>
        /// <param name="attrValueType">Type of the attribute.</param>
        /// <param name="value">Serialized value</param>
        void SerializeAttr(string attrName, RentaZa.Serialization.Desc.AttrValueType attrValueType, Guid value);

        /// <summary>
        /// Serializes an attribute.
        /// </summary>
        /// <param name="attrName">Name(identifier) of the attribute</param>
        /// <param name="attrValueType">Type of the attribute.</param>
        /// <param name="value">Serialized value</param>
        void SerializeAttr(string attrName, RentaZa.Serialization.Desc.AttrValueType attrValueType, MathObjects.Color value);

        /// <summary>
        /// Serializes an attribute.
        /// </summary>
        /// <param name="attrName">Name(identifier) of the attribute</param>
        /// <param name="attrValueType">Type of the attribute.</param>
        /// <param name="value">Serialized value</param>
        void SerializeAttr(string attrName, RentaZa.Serialization.Desc.AttrValueType attrValueType, IEnumerable<Guid> value);

        /// <summary>
        /// Serializes an attribute.
        /// </summary>
        /// <param name="attrName">Name(identifier) of the attribute</param>
        /// <param name="attrValueType">Type of the attribute.</param>
        /// <param name="value">Serialized value</param>
        void SerializeAttr(string attrName, RentaZa.Serialization.Desc.AttrValueType attrValueType, ModelObjects.IModelObject value);

        /// <summary>
        /// Serializes an attribute.
        /// </summary>
        /// <param name="attrName">Name(identifier) of the attribute</param>
        /// <param name="attrValueType">Type of the attribute.</param>
        /// <param name="value">Serialized value</param>
        void SerializeAttr(string attrName, RentaZa.Serialization.Desc.AttrValueType attrValueType, IEnumerable<ModelObjects.IModelObject> value);

        /// <summary>
        /// Serializes an attribute.
        /// </summary>
        /// <param name="attrName">Name(identifier) of the attribute</param>
        /// <param name="attrValueType">Type of the attribute.</param>
        /// <param name="value">Serialized value</param>
        void SerializeAttr(string attrName, RentaZa.Serialization.Desc.AttrValueType attrValueType, bool value);

        /// <summary>
        /// Serializes an attribute.
        /// </summary>
        /// <param name="attrName">Name(identifier) of the attribute</param>
        /// <param name="attrValueType">Type of the attribute.</param>
        /// <param name="value">Serialized value</param>
        void SerializeAttr(string attrName, RentaZa.Serialization.Desc.AttrValueType attrValueType, byte[] value);

        /// <summary>
        /// Serializes an attribute.
        /// </summary>
        /// <param name="attrName">Name(identifier) of the attribute</param>
        /// <param name="attrValueType">Type of the attribute.</param>
        /// <param name="value">Serialized value</param>
        /// <param name="unit">Unit, if exists</param>
        void SerializeAttr(string attrName, RentaZa.Serialization.Desc.AttrValueType attrValueType, int value, RentaZa.Serialization.Desc.Unit unit = RentaZa.Serialization.Desc.Unit.noUnit);

        /// <summary>
        /// Serializes an attribute.
        /// </summary>
        /// <param name="attrName">Name(identifier) of the attribute</param>
        /// <param name="attrValueType">Type of the attribute.</param>
        /// <param name="value">Serialized value</param>
        /// <param name="unit">Unit, if exists</param>
        void SerializeAttr(string attrName, RentaZa.Serialization.Desc.AttrValueType attrValueType, IEnumerable<int> value, RentaZa.Serialization.Desc.Unit unit = RentaZa.Serialization.Desc.Unit.noUnit);

        /// <summary>
        /// Serializes an attribute.
        /// </summary>
        /// <param name="attrName">Name(identifier) of the attribute</param>
        /// <param name="attrValueType">Type of the attribute.</param>
        /// <param name="value">Serialized value</param>
        /// <param name="unit">Unit, if exists</param>
        void SerializeAttr(string attrName, RentaZa.Serialization.Desc.AttrValueType attrValueType, float value, RentaZa.Serialization.Desc.Unit unit = RentaZa.Serialization.Desc.Unit.noUnit);

        /// <summary>
        /// Serializes an attribute.
        /// </summary>
        /// <param name="attrName">Name(identifier) of the attribute</param>
        /// <param name="attrValueType">Type of the attribute.</param>
        /// <param name="value">Serialized value</param>
        /// <param name="unit">Unit, if exists</param>
        void SerializeAttr(string attrName, RentaZa.Serialization.Desc.AttrValueType attrValueType, IEnumerable<float> value, RentaZa.Serialization.Desc.Unit unit = RentaZa.Serialization.Desc.Unit.noUnit);

        /// <summary>
        /// Serializes an attribute.
        /// </summary>
        /// <param name="attrName">Name(identifier) of the attribute</param>
        /// <param name="attrValueType">Type of the attribute.</param>
        /// <param name="value">Serialized value</param>
        /// <param name="unit">Unit, if exists</param>
        void SerializeAttr(string attrName, RentaZa.Serialization.Desc.AttrValueType attrValueType, double value, RentaZa.Serialization.Desc.Unit unit = RentaZa.Serialization.Desc.Unit.noUnit);

        /// <summary>
        /// Serializes an attribute.
        /// </summary>
        /// <param name="attrName">Name(identifier) of the attribute</param>
        /// <param name="attrValueType">Type of the attribute.</param>
        /// <param name="value">Serialized value</param>
        /// <param name="unit">Unit, if exists</param>
        void SerializeAttr(string attrName, RentaZa.Serialization.Desc.AttrValueType attrValueType, IEnumerable<double> value, RentaZa.Serialization.Desc.Unit unit = RentaZa.Serialization.Desc.Unit.noUnit);

        /// <summary>
        /// Serializes an attribute.
        /// </summary>
        /// <param name="attrName">Name(identifier) of the attribute</param>
        /// <param name="attrValueType">Type of the attribute.</param>
        /// <param name="value">Serialized value</param>
        void SerializeAttr(string attrName, RentaZa.Serialization.Desc.AttrValueType attrValueType, string value);

        /// <summary>
        /// Serializes an attribute.
        /// </summary>
        /// <param name="attrName">Name(identifier) of the attribute</param>
        /// <param name="attrValueType">Type of the attribute.</param>
        /// <param name="value">Serialized value</param>
        void SerializeAttr(string attrName, RentaZa.Serialization.Desc.AttrValueType attrValueType, IEnumerable<string> value);

        /// <summary>
        /// Serializes an attribute.
        /// </summary>
        /// <param name="attrName">Name(identifier) of the attribute</param>
        /// <param name="attrValueType">Type of the attribute.</param>
        /// <param name="value">Serialized value</param>
        void SerializeAttr(string attrName, RentaZa.Serialization.Desc.AttrValueType attrValueType, Enum value);

        /// <summary>
        /// Serializes an attribute.
        /// </summary>
        /// <param name="attrName">Name(identifier) of the attribute</param>
        /// <param name="attrValueType">Type of the attribute.</param>
        /// <param name="value">Serialized value</param>
        void SerializeAttr<T>(string attrName, RentaZa.Serialization.Desc.AttrValueType attrValueType, IEnumerable<T> value) where T : Enum;
    }
}
