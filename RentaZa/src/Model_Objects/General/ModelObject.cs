/*
 * Maintains a graph of typed references between model objects and keeps each object's
 * back-references in step with it. A ModObjRef, or a slot of a ModObjRefList, adds itself to its
 * holder's _refs list when it is constructed. When it is pointed at an object, it registers in
 * that object's _backRefs under its reference type and the holder's runtime type, and it listens
 * to that object's ValueChanged so changes bubble up to the holder side. VisitTree and the
 * recursive SetOwnerGuid walk this graph, using visited sets to stop on cycles. The nested proxies
 * collect the GUIDs and dynamic attributes during deserialization, then build the object through
 * an error handler.
 */
using NorroRex.Serialization;
using NorroRex.Serialization.CSDBDeserialization;
using RentaZa.Serialization.Diff;
using RentaZa.Serialization.Diff.DiffProxy;
using RentaZa.Serialization.Diff.DynamicDesc;
using RentaZa.Serialization.SerializationAtrributes;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Reflection;

namespace NorroRex.ModelObjects.General
{
    public abstract class ModelObject : ISerializable, IModelObject, IOwnedInstance, IOwnedObject, IInstanceObject, IValidable
    {
        #region Dynamic attributes
        /// <summary>
        /// Keyed by attribute name. The field is not readonly because
        /// CSModelObjectProxy.DeserializerFunc swaps in the proxy's own dictionary as a whole.
        /// </summary>
        private Dictionary<string, IAttrProxy> _dynamicAttrs = new Dictionary<string, IAttrProxy>();
        public Dictionary<string, IAttrProxy> DynamicAttrs => _dynamicAttrs;
        #endregion Dynamic attributes

        #region Back references
        /// <summary>
        /// Refs from other objects that point at this one. The outer key is the reference type and
        /// the inner key is the runtime type of the holder. Lists are filled and emptied only by
        /// ModObjRef.Set on the referenced object. The constructor creates an inner dictionary for
        /// every eReferenceType value.
        /// </summary>
        private readonly Dictionary<eReferenceType, Dictionary<Type, List<IModelObjectRef>>> _backRefs = new Dictionary<eReferenceType, Dictionary<Type, List<IModelObjectRef>>>();
        /// <summary>
        /// Refs held by this object. A ModObjRef adds itself here in its constructor. Only the list
        /// Clear, Remove and RemoveAt take entries out; a single ref's Clear leaves its entry here
        /// with a null target.
        /// </summary>
        private readonly List<IModelObjectRef> _refs = new List<IModelObjectRef>();
        public IReadOnlyList<IModelObjectRef> Refs => _refs.AsReadOnly();
        /// <summary>
        /// Flattens both dictionary levels, so every back reference appears once whatever its type
        /// or holder type.
        /// </summary>
        public IEnumerable<IModelObjectRef> BackRefs => _backRefs.SelectMany(kv => kv.Value).SelectMany(kv => kv.Value);
        /// <summary>
        /// eAll returns everything. Any other value indexes directly, relying on the constructor
        /// having created an entry for each enum value.
        /// </summary>
        public IEnumerable<IModelObjectRef> GetBackRefsWhere(eReferenceType referenceType) => referenceType == eReferenceType.eAll ? BackRefs : _backRefs[referenceType].SelectMany(kv => kv.Value);
        /// <summary>
        /// Tests the predicate against every back reference, whatever its reference type.
        /// </summary>
        public List<IModelObjectRef> GetBackRefsWhere(Func<IModelObjectRef, bool> predicate)
        {
            var result = new List<IModelObjectRef>();
            foreach (var backRef in this.BackRefs)
            {
                if (predicate(backRef))
                    result.Add(backRef);
            }

            return result;
        }

        /// <summary>
        /// Filters first on the inner key. Because that key is the holder's runtime type, asking
        /// for a base type T also matches holders of derived types. Only then are the predicate and
        /// the cast to T applied.
        /// </summary>
        public List<T> GetBackRefHoldersWhere<T>(Func<IModelObjectRef, bool> predicate) where T : IModelObject
        {
            var result = new List<T>();
            foreach (var backRef in this._backRefs
                .SelectMany(kv => kv.Value).Where(kv => typeof(T).IsAssignableFrom(kv.Key))
                .SelectMany(kv => kv.Value))
            {
                if (predicate(backRef))
                    if (backRef.ReferenceHolder is T holder)
                        result.Add(holder);
            }

            return result;
        }
        /// <summary>
        /// A null target fails the 'is T' test, so empty references are skipped rather than
        /// returned as null.
        /// </summary>
        public List<T> GetReferencedObjsWhere<T>(Func<IModelObjectRef, bool> predicate) where T : IModelObject
        {
            var result = new List<T>();
            foreach (var refer in this.Refs)
            {
                if (predicate(refer))
                    if (refer.Get is T holder)
                        result.Add(holder);
            }

            return result;
        }
        /// <summary>
        /// Defaults to eOwnedBy. TryGetValue means a reference type without an entry yields an
        /// empty list.
        /// </summary>
        public List<T> GetBackRefHoldersWhere<T>(eReferenceType referenceType = eReferenceType.eOwnedBy) where T : IModelObject
        {
            var result = new List<T>();
            if (referenceType == eReferenceType.eAll)
            {
                foreach (var backRef in this._backRefs.SelectMany(kv => kv.Value).SelectMany(kv => kv.Value))
                {
                    if (backRef.ReferenceHolder is T holder)
                        result.Add(holder);
                }
            }
            else if (_backRefs.TryGetValue(referenceType, out var typeKvs))
            {
                foreach (var backRef in typeKvs.Where(kv => typeof(T).IsAssignableFrom(kv.Key)).SelectMany(kv => kv.Value))
                {
                    if (backRef.ReferenceHolder is T holder)
                        result.Add(holder);
                }
            }

            return result;
        }
        /// <summary>
        /// Filters by the reference type stored on each forward ref. With eAll, every ref whose
        /// target is a T is returned.
        /// </summary>
        public List<T> GetReferencedObjsWhere<T>(eReferenceType referenceType = eReferenceType.eOwnedBy) where T : IModelObject
        {
            var result = new List<T>();
            foreach (var refer in this.Refs)
            {
                if (referenceType == eReferenceType.eAll || refer.ReferenceType == referenceType)
                {
                    if (refer.Get is T holder)
                        result.Add(holder);
                }
            }

            return result;
        }
        #endregion //Back references

        #region IValidatable
        public abstract bool IsValid();
        #endregion

        #region ISerializable
        public abstract void Serialize(ISerializer serializer);
        #endregion

        #region Visitors
        /// <summary>
        /// Depth-first and post-order: everything reachable is visited before the visitor runs on
        /// rootObject. Forward refs are always followed, and back refs only of backRefsOfType. The
        /// shared exclude set ensures each object is visited once and the walk ends on cycles.
        /// Example: if A holds a ref to B and nothing refers back, the result is [visitor(B),
        /// visitor(A)].
        /// </summary>
        public static List<TResult> VisitTree<TResult>(ModelObject rootObject, Func<IModelObject, TResult> visitor, eReferenceType backRefsOfType = eReferenceType.eOwnedBy, HashSet<ModelObject> exclude = null)
        {
            exclude = exclude ?? new HashSet<ModelObject>();
            var result = new List<TResult>();
            if (rootObject == null)
                return result;
            if (exclude.Contains(rootObject))
                return result;
            exclude.Add(rootObject);

            //with requested backrefs
            foreach (var refProxy in rootObject.Refs)
            {
                // Empty references are harmless here: a null target reaches the null check in the
                // recursive call and contributes nothing.
                if (!exclude.Contains(refProxy.Get))
                    result.AddRange(VisitTree(refProxy.Get?.AsModelObject, visitor, backRefsOfType, exclude));
            }
            foreach (var refProxy in rootObject.GetBackRefsWhere(backRefsOfType))
            {
                if (!exclude.Contains(refProxy.ReferenceHolder))
                    result.AddRange(VisitTree(refProxy.ReferenceHolder.AsModelObject, visitor, backRefsOfType, exclude));
            }
            result.Add(visitor(rootObject));
            return result;
        }

        /// <summary>
        /// One exclude set is shared across all roots, so an object reachable from several roots is
        /// visited only once. The size passed to the list is only an initial capacity guess.
        /// </summary>
        public static List<TResult> VisitTree<TResult>(IEnumerable<ModelObject> rootObjects, Func<IModelObject, TResult> visitor, eReferenceType backRefsOfType = eReferenceType.eOwnedBy, HashSet<ModelObject> exclude = null)
        {
            exclude = exclude ?? new HashSet<ModelObject>();
            var result = new List<TResult>(rootObjects.Count() * 10);
            foreach (var obj in rootObjects)
            {
                result.AddRange(VisitTree(obj, visitor, backRefsOfType, exclude));
            }
            return result;
        }

        #endregion Visitors

        #region CSObject

        #region ValueChanged
        public event EventHandler ValueChanged;
        /// <summary>
        /// Null arguments default to this object and EventArgs.Empty, so handlers always receive a
        /// non-null sender and args.
        /// </summary>
        protected virtual void OnValueChanged(object sender = null, EventArgs args = null)
        {
            ValueChanged?.Invoke(sender == null ? this : sender, args == null ? EventArgs.Empty : args);
        }
        #endregion ValueChanged

        #region GUIDs
        /// <summary>
        /// Every back-reference type needs a dictionary up front, because ModObjRef.Set and
        /// GetBackRefsWhere index _backRefs by reference type without checking first.
        /// </summary>
        protected ModelObject()
        {
            InitGUIDs();
            //add backrefs dict for all enum ref types
            foreach (eReferenceType referenceType in Enum.GetValues(typeof(eReferenceType)))
            {
                this._backRefs.Add(referenceType, new Dictionary<Type, List<IModelObjectRef>>());
            }
        }

        /// <summary>
        /// Gives the object a fresh identity and no owner. DeserializeDerived in the POC proxy
        /// overwrites both afterwards.
        /// </summary>
        protected void InitGUIDs()
        {
            this.InstanceGuid = Guid.NewGuid();
            this.OwnerGuid = Guid.Empty;
        }

        private Guid instanceGuid;

        [CustomSerializedName("OwnerGuid")]
        public virtual Guid OwnerGuid { get; protected set; }

        [CustomSerializedName("InstanceGuid")]
        public virtual Guid InstanceGuid
        {
            get => instanceGuid; set
            {
                instanceGuid = value;
            }
        }

        public void ResetInstanceGuid()
        {
            this.InstanceGuid = Guid.NewGuid();
        }

        /// <summary>
        /// Without recursive, only this object changes. The recursive path seeds the visited set
        /// with this object so that cycles leading back to it stop.
        /// </summary>
        public void SetOwnerGuid(Guid ownerGuid, bool recursive = false)
        {
            this.OwnerGuid = ownerGuid;
            if (recursive)
                this.SetOwnerGuidRecursiveDerived(ownerGuid, new HashSet<ModelObject>() { this });
        }

        /// <summary>
        /// Spreads the owner to objects this one owns through eOwn refs, but only when that target
        /// has exactly one eOwn back reference. An object with shared owners keeps its GUID, and a
        /// null target yields a count of 0 and is skipped. It also spreads to every holder of an
        /// eOwnedBy reference pointing at this object. Being virtual, derived types can extend the
        /// walk.
        /// </summary>
        protected virtual void SetOwnerGuidRecursiveDerived(Guid ownerGuid, HashSet<ModelObject> alreadyDone)
        {
            this.OwnerGuid = ownerGuid;
            foreach (var modObjRef in this.Refs)
            {
                if (modObjRef.ReferenceType == eReferenceType.eOwn && modObjRef.GetOwnersOfReferencedObj().Count == 1)
                    SetOwnerGuidRecursive(ownerGuid, modObjRef.Get.AsModelObject, alreadyDone);
            }

            if (this._backRefs.TryGetValue(eReferenceType.eOwnedBy, out var dict))
            {
                foreach (var obj in dict.SelectMany(kv => kv.Value))
                {
                    SetOwnerGuidRecursive(ownerGuid, obj.ReferenceHolder.AsModelObject, alreadyDone);
                }
            }
        }

        /// <summary>
        /// The target is marked before recursing, so a cycle through the owned graph ends the
        /// second time an object is reached.
        /// </summary>
        protected static void SetOwnerGuidRecursive(Guid ownerGuid, ModelObject target, HashSet<ModelObject> alreadyDone)
        {
            if (target == null)
                return;
            if (alreadyDone.Contains(target))
                return;
            target.OwnerGuid = ownerGuid;
            alreadyDone.Add(target);
            target.SetOwnerGuidRecursiveDerived(ownerGuid, alreadyDone);
        }
        #endregion GUIDs

        /// <summary>
        /// The snapshot is required: Clear calls Set(null), which removes that ref from this
        /// object's back-reference lists while they would otherwise still be enumerated.
        /// </summary>
        public void ClearAllBackRefs()
        {
            foreach (var backRef in this.BackRefs.ToList())
            {
                backRef.Clear();
            }
        }

        [DontSerialize]
        public ModelObject AsModelObject => this;

        #endregion CSObject

        #region Object references

        /// <summary>
        /// The holder and reference type are fixed at construction. Set files back-references under
        /// both, so they must not change later.
        /// </summary>
        public abstract class ModObjRefBase<T> where T : class, IModelObject
        {
            protected readonly ModelObject _referenceHolder;
            public ModelObject ReferenceHolder => _referenceHolder;
            public eReferenceType ReferenceType { get; }

            public ModObjRefBase(ModelObject referenceHolder, eReferenceType referenceType)
            {
                this._referenceHolder = referenceHolder;
                this.ReferenceType = referenceType;
            }
            public override string ToString()
            {
                return "Reference held by: " + this._referenceHolder?.ToString();
            }
        }

        #region Single obj

        public class ModObjRef<T> : ModObjRefBase<T>, IModelObjectRef where T : class, IModelObject
        {
            private T _referencedObject;
            /// <summary>
            /// Registers in the holder's _refs at once, so the holder must not be null; the ref
            /// appears in Refs even before any target is set.
            /// </summary>
            public ModObjRef(ModelObject referenceHolder, eReferenceType referenceType = eReferenceType.eNotSet) : base(referenceHolder, referenceType)
            {
                this._referenceHolder._refs.Add(this);
            }
            /// <summary>
            /// The handler is attached to this ref's ValueChanged, which also fires when the
            /// referenced object raises its own ValueChanged.
            /// </summary>
            public ModObjRef(ModelObject referenceHolder, EventHandler valueChangedHandler, eReferenceType referenceType = eReferenceType.eNotSet) : this(referenceHolder, referenceType)
            {
                if (valueChangedHandler != null) ValueChanged += valueChangedHandler;
            }
            public T Get => _referencedObject;
            IModelObject IModelObjectRef.Get => _referencedObject;
            IModelObject IModelObjectRef.ReferenceHolder => this.ReferenceHolder;

            /// <summary>
            /// The old target is unhooked first: the ref is removed from its back-reference list
            /// filed under this ref's type and the holder's runtime type, and this ref stops
            /// listening to it. The new target is then hooked, with a list created the first time a
            /// holder type refers to it. ValueChanged fires even when the value is unchanged.
            /// Setting the same object again removes and re-adds the ref, moving it to the end of
            /// that back-reference list.
            /// </summary>
            public void Set(T value)
            {
                if (this._referencedObject != null)
                {
                    if (this._referencedObject.AsModelObject._backRefs.TryGetValue(this.ReferenceType, out var dict))
                    {
                        if (dict.TryGetValue(this.ReferenceHolder.GetType(), out var list))
                            list.Remove(this);
                    }
                    this._referencedObject.AsModelObject.ValueChanged -= OnValueChanged;
                }
                this._referencedObject = value;
                if (this._referencedObject != null)
                {
                    if (this._referencedObject.AsModelObject._backRefs[this.ReferenceType].TryGetValue(this.ReferenceHolder.GetType(), out var list))
                        list.Add(this);
                    else
                    {
                        var newList = new List<IModelObjectRef>();
                        this._referencedObject.AsModelObject._backRefs[this.ReferenceType].Add(this.ReferenceHolder.GetType(), newList);
                        newList.Add(this);
                    }
                    this._referencedObject.AsModelObject.ValueChanged += OnValueChanged;
                }
                OnValueChanged(this, EventArgs.Empty);
            }

            #region ValueChanged
            public event EventHandler ValueChanged;
            /// <summary>
            /// The incoming sender and args are dropped: listeners always see this ref as the
            /// sender, whether the change was a Set or a change inside the target.
            /// </summary>
            protected virtual void OnValueChanged(object sender, EventArgs eventArgs)
            {
                ValueChanged?.Invoke(this, EventArgs.Empty);
            }
            #endregion ValueChanged

            public void Clear()
            {
                Set(null);
            }

            /// <summary>
            /// Returns the eOwn back references of the target. With no target the result is an
            /// empty list, which SetOwnerGuidRecursiveDerived treats as a count of 0.
            /// </summary>
            public List<IModelObjectRef> GetOwnersOfReferencedObj()
            {
                return _referencedObject?.AsModelObject.GetBackRefsWhere(eReferenceType.eOwn).ToList() ?? new List<IModelObjectRef>();
            }

            /// <summary>
            /// Unwraps the ref to its target, which is what the list indexer's cast relies on.
            /// </summary>
            public static implicit operator T(ModObjRef<T> obj) => obj._referencedObject;
            public override string ToString()
            {
                return "RefHolder: " + this.ReferenceHolder.ToString() + "References: " + _referencedObject?.ToString();
            }
        }
        #endregion Single obj

        #region IModObjRef implementations

        /// <summary>
        /// Always of type eNotSet. The target is set before Desc is assigned and before any handler
        /// can be attached, so the ValueChanged raised during construction reaches no listener.
        /// </summary>
        public class DynamicModObjRef : ModObjRef<IModelObject>, IAttrProxy
        {
            public DynamicModObjRef(DynamicAttrDesc desc, ModelObject referenceHolder, IModelObject referencedObject) : base(referenceHolder, eReferenceType.eNotSet)
            {
                this.Set(referencedObject);
                this.Desc = desc;
            }

            public DynamicAttrDesc Desc { get; }

            object IAttrProxy.Value => Get;

            /// <summary>
            /// Gives the target's InstanceGuid, or Guid.Empty when nothing is referenced.
            /// </summary>
            public Guid AsGuidAttr(Action<IAttrProxy> failwith)
            {
                return Get?.InstanceGuid ?? Guid.Empty;
            }
            /// <summary>
            /// Compares target identities by InstanceGuid. Two empty refs compare equal because
            /// both sides are null, and any other proxy type is never equal.
            /// </summary>
            public bool ValueEquals(IAttrProxy other)
            {
                switch (other)
                {
                    case DynamicModObjRef odmr:
                        return (this.Get?.InstanceGuid == odmr.Get?.InstanceGuid);
                    default:
                        return false;
                }
            }

            public override string ToString()
            {
                return ReferenceHolder.ToString() + "->" + Get?.ToString();
            }
        }

        public class DynamicModObjRefList : ModObjRefList<IModelObject>, IAttrProxy
        {
            /// <summary>
            /// The base constructor gets size 0 because its Add(null) calls would reach this
            /// override before Desc is set. The loop here adds the placeholders afterwards, so each
            /// one carries the descriptor.
            /// </summary>
            public DynamicModObjRefList(DynamicAttrDesc desc, ModelObject referenceHolder, int predefinedSize = 0) : base(referenceHolder, eReferenceType.eNotSet, 0)
            {
                this.Desc = desc;
                for (int i = 0; i < predefinedSize; i++)
                {
                    this.Add(null);
                }
            }

            public DynamicAttrDesc Desc { get; }

            object IAttrProxy.Value => this.AsReadOnlyList();

            /// <summary>
            /// Makes every element a DynamicModObjRef, so each slot is itself an attribute proxy
            /// with this list's Desc. The list subscribes only after construction, so the element's
            /// initial Set raises no ValueChanged here, only the CollectionChanged add.
            /// </summary>
            public override void Add(IModelObject item)
            {
                var objRef = new DynamicModObjRef(this.Desc, this._referenceHolder, item);
                objRef.ValueChanged += this.OnValueChanged;
                this._modObjRefs.Add(objRef);
                this.OnCollectionChanged(objRef);
            }

            /// <summary>
            /// Order-sensitive comparison, element by element, on InstanceGuid. Example: [A, null]
            /// equals [A, null], but [A, B] does not equal [B, A], and lists of different lengths
            /// are never equal.
            /// </summary>
            public bool ValueEquals(IAttrProxy other)
            {
                switch (other)
                {
                    case DynamicModObjRefList odmrl:
                        if (odmrl.Count == this.Count)
                        {
                            for (int i = 0; i < this.Count; i++)
                            {
                                if (this[i]?.InstanceGuid != odmrl[i]?.InstanceGuid)
                                    return false;
                            }
                            return true;
                        }
                        return false;
                    default:
                        return false;
                }
            }
        }

        #endregion IModObjRef implementations

        #region ObjList

        /// <summary>
        /// Each element lives in its own ModObjRef, so each one appears in the holder's Refs and
        /// registers its own back-reference on its target. Duplicates are allowed and register once
        /// per slot.
        /// </summary>
        public class ModObjRefList<T> : ModObjRefBase<T>, IList<T>, IReadOnlyList<T>, INotifyCollectionChanged where T : class, IModelObject
        {
            #region ValueChanged
            #region Subscriptions


            /// <summary>
            /// Forwards element changes and keeps the element ref as sender, unlike ModObjRef,
            /// which replaces the sender with itself.
            /// </summary>
            public event EventHandler ValueChanged;
            protected void OnValueChanged(object sender, EventArgs args)
            {
                ValueChanged?.Invoke(sender, args);
            }
            #endregion Subscriptions

            #endregion ValueChanged

            #region Ctors
            protected readonly List<ModObjRef<T>> _modObjRefs = new List<ModObjRef<T>>();

            public ModObjRefList(ModelObject referenceHolder, eReferenceType referenceType = eReferenceType.eNotSet, int predefinedSize = 0, EventHandler handleValueChange = null) : base(referenceHolder, referenceType)
            {
                for (int i = 0; i < predefinedSize; i++)
                {
                    this.Add(null);
                }
                // Plain assignment replaces any handlers attached so far. Because the elements
                // call OnValueChanged at the time they raise an event, their later changes reach
                // handleValueChange.
                this.ValueChanged = handleValueChange;
            }
            #endregion Ctors

            #region IList
            public T this[int index]
            {
                // The cast uses ModObjRef's implicit operator to return the target. The setter
                // retargets the existing slot, so its back references stay in step, but no
                // CollectionChanged is raised.
                get { return (T)(this._modObjRefs[index]); }
                set
                {
                    this._modObjRefs[index].Set(value);
                }
            }

            /// <summary>
            /// Returns this same list, not a copy, so later changes show through.
            /// </summary>
            public IReadOnlyList<T> AsReadOnlyList()
            {
                return this;
            }

            public int Count => _modObjRefs.Count;
            public bool IsReadOnly => false;

            public event NotifyCollectionChangedEventHandler CollectionChanged;
            /// <summary>
            /// Add notifications carry the referenced object, which may be null for placeholder
            /// slots.
            /// </summary>
            protected void OnCollectionChanged(ModObjRef<T> modObjRef)
            {
                CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, modObjRef.Get));
            }

            public virtual void Add(T item)
            {
                // The new ref registers in the holder's _refs in its constructor, before Set hooks
                // it to the item's back references.
                var mor = new ModObjRef<T>(this._referenceHolder, this.OnValueChanged, this.ReferenceType);
                mor.Set(item);
                this._modObjRefs.Add(mor);
                this.OnCollectionChanged(mor);
            }

            public void AddMultiple(IEnumerable<T> collection)
            {
                foreach (var item in collection)
                {
                    this.Add(item);
                }
            }

            /// <summary>
            /// Set(null) unhooks each target's back reference before the ref leaves the holder's
            /// Refs. A single Reset notification covers the whole clear.
            /// </summary>
            public void Clear()
            {
                foreach (var modObjRef in this._modObjRefs)
                {
                    modObjRef.Set(null);
                    this._referenceHolder._refs.Remove(modObjRef);
                }
                this._modObjRefs.Clear();
                CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            }

            /// <summary>
            /// T is a class, so == here compares references. Two distinct objects with equal
            /// InstanceGuids are not treated as the same item.
            /// </summary>
            public bool Contains(T item)
            {
                foreach (var modObjRef in this._modObjRefs)
                {
                    if (modObjRef.Get == item)
                        return true;
                }
                return false;
            }

            public void CopyTo(T[] array, int arrayIndex)
            {
                this._modObjRefs.Select(x => x.Get).ToList().CopyTo(array, arrayIndex);
            }

            public IEnumerator<T> GetEnumerator()
            {
                return this._modObjRefs.Select(x => x.Get).GetEnumerator();
            }

            /// <summary>
            /// Returns the first slot whose target is the same reference, or -1. Searching for null
            /// finds the first empty slot.
            /// </summary>
            public int IndexOf(T item)
            {
                for (int i = 0; i < this._modObjRefs.Count; i++)
                {
                    if (this._modObjRefs[i].Get == item)
                        return i;
                }
                return -1;
            }

            /// <summary>
            /// Same effect as the indexer setter. Exposed so ReadOnlyModObjRefList can retarget
            /// slots.
            /// </summary>
            public void SetRefAt(int index, T item)
            {
                this._modObjRefs[index].Set(item);
            }

            public void Insert(int index, T item)
            {
                var mor = new ModObjRef<T>(this.ReferenceHolder, this.OnValueChanged, this.ReferenceType);
                mor.Set(item);
                this._modObjRefs.Insert(index, mor);
                // The Add notification here carries the slot's ModObjRef and its index.
                CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, mor, index));
            }

            /// <summary>
            /// Removes only the first matching slot. The notification is raised while the ref still
            /// points at its target. Set(null) then unhooks the back reference, and its
            /// ValueChanged still reaches this list's handler.
            /// </summary>
            public bool Remove(T item)
            {
                for (int i = 0; i < this._modObjRefs.Count; i++)
                {
                    var current = this._modObjRefs[i];
                    if (current.Get == item)
                    {
                        this._referenceHolder._refs.Remove(current);
                        this._modObjRefs.Remove(current);
                        CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, current, i));
                        current.Set(null);
                        return true;
                    }
                }

                return false;
            }

            /// <summary>
            /// Same order as Remove: detach from the holder and the list, notify with the old
            /// index, then clear the back reference.
            /// </summary>
            public void RemoveAt(int index)
            {
                var toRemove = this._modObjRefs[index];
                this._referenceHolder._refs.Remove(toRemove);
                this._modObjRefs.RemoveAt(index);
                CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, toRemove, index));
                toRemove.Set(null);
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return this._modObjRefs.Select(x => x.Get).GetEnumerator();
            }
            #endregion IList

            public override string ToString()
            {
                // Each element is rendered on its own line; empty slots produce empty text.
                return "RefHolder: " + this.ReferenceHolder.ToString() + "References: " + string.Join(Environment.NewLine, this.Select(r => r?.ToString()));
            }
        }

        /// <summary>
        /// ReadOnlyCollection blocks adding and removing slots, but SetRefAt still retargets an
        /// existing slot on the wrapped list, and its back references follow.
        /// </summary>
        public class ReadOnlyModObjRefList<T> : ReadOnlyCollection<T> where T : class, IModelObject
        {
            private readonly Action<int, T> _setRefAtAction;
            private ModObjRefList<T> _innerModObjRefList;
            public ReadOnlyModObjRefList(ModObjRefList<T> modObjRefList) : base(modObjRefList)
            {
                this._innerModObjRefList = modObjRefList;
                this._setRefAtAction = modObjRefList.SetRefAt;
            }

            public void SetRefAt(int index, T obj)
            {
                this._setRefAtAction(index, obj);
            }
            public override string ToString()
            {
                return "Readonly " + _innerModObjRefList.ToString();
            }
        }
        #endregion ObjList

        #endregion Object references

        #region Serialization

        #region Deserialization
        /// <summary>
        /// Collects the GUIDs and dynamic attributes while data is read. IsSet requires a non-empty
        /// InstanceGuid and the derived check together.
        /// </summary>
        public abstract class CSModelObjectProxy<T> : IDeserializationProxy<T>, IOwnedInstance where T : ModelObject
        {
            public Dictionary<string, IAttrProxy> DynamicAttrs { get; } = new Dictionary<string, IAttrProxy>();
            public Type TargetType => typeof(T);
            public Guid InstanceGuid { get; set; } = Guid.Empty;
            public Guid OwnerGuid { get; set; } = Guid.Empty;
            public bool IsSet => InstanceGuid != Guid.Empty && IsSetDerived;
            protected abstract bool IsSetDerived { get; }
            protected abstract T DeserializeDerived();
            /// <summary>
            /// The proxy's dictionary is handed over as the object's own, replacing the one its
            /// constructor created.
            /// </summary>
            private T DeserializerFunc()
            {
                var result = this.DeserializeDerived();
                result._dynamicAttrs = this.DynamicAttrs;
                return result;
            }
            /// <summary>
            /// The build runs inside errorHandler.TryDeserializing, so how a failure is reported or
            /// recovered is decided by the handler.
            /// </summary>
            public T Deserialize(IErrorHandler errorHandler)
            {
                return errorHandler.TryDeserializing<T>(this, this.DeserializerFunc);
            }
            protected CSModelObjectProxy()
            {

            }
        }

        /// <summary>
        /// The target object is created together with the proxy and filled in while reading.
        /// IsSetDerived then requires that object to pass IsValid.
        /// </summary>
        public abstract class CSModelObjectPOCProxy<T> : CSModelObjectProxy<T> where T : ModelObject, new()
        {
            public T Value { get; } = new T();
            protected override bool IsSetDerived => this.Value.IsValid();
            protected override T DeserializeDerived()
            {
                var value = this.Value;
                // Overwrites the fresh GUIDs the ModelObject constructor assigned. The nested
                // class may use OwnerGuid's protected setter.
                value.InstanceGuid = this.InstanceGuid;
                value.OwnerGuid = this.OwnerGuid;
                return value;
            }
        }

        public abstract class CSModelObjectLayeredProxy<T> : CSModelObjectProxy<T> where T : ModelObjectWithLayer
        {
            /// <summary>
            /// Sealed so derived proxies supply DeserializeLayeredDerived and the layer is always
            /// applied. A null result is returned as it is, without a layer.
            /// </summary>
            protected sealed override T DeserializeDerived()
            {
                var result = this.DeserializeLayeredDerived();
                if (result != null)
                    result.Layer = this.Layer;
                return result;
            }
            protected abstract T DeserializeLayeredDerived();

            public ILayer Layer { get; set; }
        }
        #endregion Deserialization
        #endregion
    }
}
