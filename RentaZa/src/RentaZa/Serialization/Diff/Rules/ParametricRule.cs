/*
 * Boolean rule signatures over two attribute proxies, given one or two extra typed parameters.
 */
using RentaZa.Serialization.Diff.DiffProxy;

namespace RentaZa.Serialization.Diff.Rules {
    public delegate bool ParametricRule<T>(IAttrProxy a, IAttrProxy b, T value);
    public delegate bool ParametricRule<T, R>(IAttrProxy a, IAttrProxy b, T value1, R value2);
}
