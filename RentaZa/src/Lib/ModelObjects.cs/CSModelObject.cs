/*
 * Gives model objects a graph of typed, two-way references, GUID identity, change events and
 * dynamic attributes, plus deserialization proxies. Each ModObjRef registers itself in its
 * holder's outgoing list when it is built, and Set moves it between targets' back-reference lists,
 * so both sides stay in step without the holder doing any bookkeeping. ModObjRefList keeps one
 * ModObjRef per slot, so a list of N items adds N entries to the holder's Refs. Traversals such as
 * the recursive SetOwnerGuid and VisitTree walk these lists in both directions and carry a visited
 * set that stops them on cycles. Proxies rebuild objects and hand them their dynamic attribute
 * dictionary.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Runtime.Serialization;
using NorroRex.ManagedWrappers;
using NorroRex.Serialization;
using NorroRex.Serialization.Diff;

namespace NorroRex.ModelObjects
{
  [DataContract]
  public abstract class CSModelObject : NorroRex.Serialization.ISerializable, ICSModelObject
  {
    private Guid instanceGuid;
    private Guid ownerGuid;

    // References and backreferences to other model objects
    private readonly List<IModelObjectRef> _backRefs = new List<IModelObjectRef>();
    /// <summary>
    /// Entries are added by each ModObjRef constructor and removed by ModObjRefList when a slot is
    /// cleared or removed; the matching back reference lives in the target's _backRefs.
    /// </summary>
    private readonly List<IModelObjectRef> _refs = new List<IModelObjectRef>();

    public IReadOnlyDictionary<string, IAttrProxy> DynamicAttrs => _dynamicAttrs;
    /// <summary>
    /// Not readonly because deserialization replaces the whole dictionary with the proxy's
    /// instance.
    /// </summary>
    private Dictionary<string, IAttrProxy> _dynamicAttrs = new Dictionary<string, IAttrProxy>();

    public IReadOnlyList<IModelObjectRef> Refs => _refs.AsReadOnly();
    public IReadOnlyList<IModelObjectRef> BackRefs => _backRefs.AsReadOnly();

    /// <summary>
    /// Exact match on the type: eAny is not a wildcard in this overload, so passing it returns only
    /// back references literally typed eAny.
    /// </summary>
    public List<IModelObjectRef> GetBackRefsWhere(eReferenceType referenceType)
    {
      var retList = new List<IModelObjectRef>();
      foreach (var modelObjectRef in BackRefs)
      {
        if (modelObjectRef.ReferenceType == referenceType)
          retList.Add(modelObjectRef);
      }

      return retList;
    }

    public List<IModelObjectRef> GetBackRefsWhere(Func<IModelObjectRef, bool> predicate)
    {
      var retList = new List<IModelObjectRef>();
      foreach (var modelObjectRef in BackRefs)
      {
        if (predicate(modelObjectRef)) retList.Add(modelObjectRef);
      }

      return retList;
    }

    /// <summary>
    /// Keeps a back reference only when the predicate accepts it and its holder is a T; the
    /// predicate runs first, so it also sees references whose holder is not a T.
    /// </summary>
    public List<T> GetBackRefHoldersWhere<T>(Func<IModelObjectRef, bool> predicate) where T : ICSModelObject
    {
      var retList = new List<T>();
      foreach (var modelObjectRef in BackRefs)
      {
        if (!(predicate(modelObjectRef) && modelObjectRef.ReferenceHolder is T)) continue;
        var obj = (T) modelObjectRef.ReferenceHolder;
        retList.Add(obj);
      }
      return retList;
    }

    /// <summary>
    /// Same filter over outgoing references, returning their targets; references with no target
    /// fail the type test and are skipped.
    /// </summary>
    public List<T> GetReferencedObjsWhere<T>(Func<IModelObjectRef, bool> predicate) where T : ICSModelObject
    {
      var retList = new List<T>();
      foreach (var modelObjectRef in Refs)
      {
        if (!(predicate(modelObjectRef) && modelObjectRef.Get is T )) continue;
        var obj = (T) modelObjectRef.Get;
        retList.Add(obj);
      }
      return retList;
    }
    /// <summary>
    /// eAny matches every type, otherwise the type must match exactly. Example: with the default
    /// eOwnedBy and T of CSModelObjectNamed, a back reference typed eOwn, or one held by an unnamed
    /// object, is skipped.
    /// </summary>
    public List<T> GetBackRefHoldersWhere<T>(eReferenceType referenceType=eReferenceType.eOwnedBy) where T : ICSModelObject
    {
      var retList = new List<T>();
      foreach (var modelObjectRef in BackRefs)
      {
        if (!(referenceType == eReferenceType.eAny ||
              modelObjectRef.ReferenceType == referenceType) || !(modelObjectRef.ReferenceHolder is T)) continue;
        var obj = (T) modelObjectRef.ReferenceHolder;
        retList.Add(obj);
      }

      return retList;
    }

    public List<T> GetReferencedObjsWhere<T>(eReferenceType referenceType=eReferenceType.eOwnedBy) where T : ICSModelObject
    {
      var retList = new List<T>();
      foreach (var modelObjectRef in Refs)
      {
        if (!(referenceType == eReferenceType.eAny ||
              modelObjectRef.ReferenceType == referenceType) || !(modelObjectRef.Get is T)) continue;
        var obj = (T) modelObjectRef.Get;
        retList.Add(obj);
      }

      return retList;
    }


    /// <summary>
    /// Every instance starts with a fresh instance GUID and an empty owner GUID.
    /// </summary>
    protected CSModelObject()
    {
      InitGUIDs();
    }

    #region Valueisválós

    public event EventHandler ValueChanged;

    /// <summary>
    /// A missing sender or missing args fall back to this object and EventArgs.Empty, so handlers
    /// never receive null for either.
    /// </summary>
    protected virtual void OnValueChanged(object sender = null, EventArgs args = null)
    {
      ValueChanged?.Invoke(sender ?? this, args ?? EventArgs.Empty);
    }

    #endregion

    #region GUIDISGUID

    protected void InitGUIDs()
    {
      InstanceGuid = Guid.NewGuid();
      OwnerGuid = Guid.Empty;
    }

    public virtual Guid OwnerGuid
    {
      get => ownerGuid;
      protected set => ownerGuid = value;
    }

    public virtual Guid InstanceGuid
    {
      get => instanceGuid;
      protected set => instanceGuid = value;
    }

    /// <summary>
    /// Gives the object a new identity; anything comparing by InstanceGuid, such as ValueEquals of
    /// dynamic references, then treats it as a different object.
    /// </summary>
    public void ResetInstanceGuid()
    {
      InstanceGuid = Guid.NewGuid();
    }

    /// <summary>
    /// Without recursive, only this object changes. With it, the walk starts with this object
    /// already marked visited, so the derived walk never revisits it.
    /// </summary>
    public void SetOwnerGuid(Guid ownerGuid, bool recursive = false)
    {
      OwnerGuid = ownerGuid;
      if (recursive) SetOwnerGuidRecursiveDerived(ownerGuid, new HashSet<CSModelObject> {this});
    }

    /// <summary>
    /// Should be overridden in derived class if there are private references to subobject/objects
    /// </summary>
    /// <param name="ownerGuid"></param>
    /// <param name="alreadyDone"></param>
    protected virtual void SetOwnerGuidRecursiveDerived(Guid ownerGuid, HashSet<CSModelObject> alreadyDone)
    {
      OwnerGuid = ownerGuid;
      foreach (var modelObjectRef in Refs)
      {
        // Follows owning references only, and only when the target has exactly one owning back
        // reference; a target shared by two owners keeps its owner GUID.
        if (modelObjectRef.ReferenceType != eReferenceType.eOwn || modelObjectRef.GetOwnersOfReferencedObj().Count != 1) continue;
        SetOwnerGuidRecursive(ownerGuid, modelObjectRef.Get.AsCSModelObject, alreadyDone);
      }

      foreach (var modelObjectRef in BackRefs)
      {
        // Objects holding an eOwnedBy reference to this one also get the owner GUID, so the walk
        // spreads in both directions.
        if (modelObjectRef.ReferenceType != eReferenceType.eOwnedBy) continue;
        SetOwnerGuidRecursive(ownerGuid, modelObjectRef.ReferenceHolder.AsCSModelObject, alreadyDone);
      }
    }

    /// <summary>
    /// Marks the target before recursing into it, which ends the walk on cyclic graphs; null or
    /// already visited targets are ignored.
    /// </summary>
    protected static void SetOwnerGuidRecursive(Guid ownerGuid, CSModelObject target, HashSet<CSModelObject> alreadyDone)
    {
      if (target == null || alreadyDone.Contains(target)) return;
      target.OwnerGuid = ownerGuid;
      alreadyDone.Add(target);
      target.SetOwnerGuidRecursiveDerived(ownerGuid, alreadyDone);
    }
    /// <summary>
    /// Iterates over a copy because Clear on a ModObjRef calls Set(null), which removes that
    /// reference from this object's _backRefs during the loop.
    /// </summary>
    public void ClearAllBackRefs()
    {
      foreach (var reference in BackRefs.ToList())
      {
        reference.Clear();
      }
    }

    #endregion

    public CSModelObject AsCSModelObject => this;

    public abstract bool IsValid();

    public abstract void Serialize(ISerializer serializer);
    /// <summary>
    /// Depth-first and post-order: targets of all outgoing references and holders of matching back
    /// references are visited before the root, so leaves come first. Example: if A refers to B and
    /// B refers to C, the results come back for C, then B, then A. Each object is visited at most
    /// once per exclude set, and a null root yields an empty list.
    /// </summary>
    public static List<TResult> VisitTree<TResult>(CSModelObject rootObject, Func<ICSModelObject, TResult> visitor, eReferenceType backRefsOfType = eReferenceType.eOwnedBy, HashSet<CSModelObject> exclude = null)
    {
      exclude = exclude ?? new HashSet<CSModelObject>();
      var results = new List<TResult>();
      if (rootObject == null)
        return results;
      if (exclude.Contains(rootObject)) return results;
      exclude.Add(rootObject);

      foreach (var reference in rootObject.Refs)
      {
        // A null target passes this check and is then handled by the null case of the recursive
        // call.
        if (!exclude.Contains<ICSModelObject>(reference.Get))
          results.AddRange(VisitTree(reference.Get?.AsCSModelObject, visitor, backRefsOfType, exclude));
      }

      foreach (var reference in rootObject.GetBackRefsWhere(backRefsOfType))
      {
        if (!exclude.Contains<ICSModelObject>(reference.ReferenceHolder))
          results.AddRange(VisitTree(reference.ReferenceHolder.AsCSModelObject, visitor, backRefsOfType, exclude));
      }

      results.Add(visitor(rootObject));

      return results;
    }

    /// <summary>
    /// The exclude set is shared across roots, so an object reached from an earlier root is not
    /// visited again for a later one.
    /// </summary>
    public static List<TResult> VisitTree<TResult>(IEnumerable<CSModelObject> rootObjects, Func<ICSModelObject, TResult> visitor, eReferenceType backRefsOfType = eReferenceType.eOwnedBy, HashSet<CSModelObject> exclude = null)
    {
      exclude = exclude ?? new HashSet<CSModelObject>();
      var results = new List<TResult>(rootObjects.Count() * 10);

      foreach (var rootObject in rootObjects)
      {
        results.AddRange(VisitTree(rootObject, visitor, backRefsOfType, exclude));
      }

      return results;
    }

    public abstract class ModObjRefBase<T> where T : class, ICSModelObject
    {
      public CSModelObject ReferenceHolder => _referenceHolder;
      protected readonly CSModelObject _referenceHolder;
      public eReferenceType ReferenceType { get; }

      public ModObjRefBase(CSModelObject referenceHolder, eReferenceType referenceType)
      {
        _referenceHolder = referenceHolder;
        ReferenceType = referenceType;
      }

      public override string ToString()
      {
        return $"Reference held by: {_referenceHolder?.ToString()}";
      }
    }

    /// <summary>
    /// A single typed link from a holder to a target. The target's change events are forwarded as
    /// this reference's ValueChanged, so a holder can listen to what it points at.
    /// </summary>
    public class ModObjRef<T> : ModObjRefBase<T>, IModelObjectRef where T : class, ICSModelObject
    {
      private T _referencedObject;

      public ModObjRef(CSModelObject referenceHolder, eReferenceType referenceType = eReferenceType.eNotSet) 
        : base(referenceHolder, referenceType)
      {
        // Registers at once, so the reference shows in the holder's Refs even while its target is
        // null.
        _referenceHolder._refs.Add(this);
      }
      
      public ModObjRef(CSModelObject referenceHolder, EventHandler valueChangedHandler, eReferenceType referenceType = eReferenceType.eNotSet) 
        : this(referenceHolder, referenceType)
      {
        if (valueChangedHandler != null) ValueChanged += valueChangedHandler;
      }

      public T Get => _referencedObject;
      ICSModelObject IModelObjectRef.Get => _referencedObject;

      ICSModelObject IModelObjectRef.ReferenceHolder => ReferenceHolder;

      /// <summary>
      /// Detaches from the old target's back references and event before attaching to the new one.
      /// Setting the same target again detaches and reattaches it and still raises ValueChanged.
      /// Setting null leaves the reference registered with its holder but pointing nowhere.
      /// </summary>
      public void Set(T value)
      {
        if (_referencedObject != null)
        {
          _referencedObject.AsCSModelObject._backRefs.Remove(this);
          _referencedObject.AsCSModelObject.ValueChanged -= OnValueChanged;
        }

        _referencedObject = value;

        if (_referencedObject != null)
        {
          _referencedObject.AsCSModelObject._backRefs.Add(this);
          _referencedObject.AsCSModelObject.ValueChanged += OnValueChanged;
        }
        
        OnValueChanged(this, EventArgs.Empty);
      }

      public event EventHandler ValueChanged;

      /// <summary>
      /// The sender is always this reference, whether the change came from Set or from the target's
      /// own event.
      /// </summary>
      protected virtual void OnValueChanged(object sender, EventArgs eventArgs)
      {
        ValueChanged?.Invoke(this, EventArgs.Empty);
      }

      public void Clear()
      {
        Set(null);
      }

      /// <summary>
      /// Collects every owning reference to this reference's target, including this one if it is
      /// typed eOwn; the list is empty when there is no target.
      /// </summary>
      public List<IModelObjectRef> GetOwnersOfReferencedObj()
      {
        var retList = new List<IModelObjectRef>();
        if (Get != null)
          foreach (var modelObjectRef in Get.AsCSModelObject.BackRefs)
          {
            if (modelObjectRef.ReferenceType == eReferenceType.eOwn)
              retList.Add(modelObjectRef);
          }

        return retList;
      }

      public static implicit operator T(ModObjRef<T> obj)
      {
        return obj._referencedObject;
      }

      public override string ToString()
      {
        return $"RefHolder: {ReferenceHolder.ToString()}" +
               $"References: {_referencedObject?.ToString()}";
      }
    }

    /// <summary>
    /// Untyped reference used as a dynamic attribute value; its reference type is always eNotSet.
    /// </summary>
    public class DynamicModObjRef : ModObjRef<ICSModelObject>, IAttrProxy
    {
      public DynamicAttrDesc Desc { get; }

      public DynamicModObjRef(DynamicAttrDesc desc, CSModelObject referenceHolder, ICSModelObject referencedObject) 
        : base(referenceHolder, eReferenceType.eNotSet)
      {
        // Setting the target in the constructor registers the back reference on the target at
        // once; the ValueChanged raised here has no subscribers yet.
        Set(referencedObject);
        Desc = desc;
      }

      object IAttrProxy.Value => Get;

      /// <summary>
      /// A missing target maps to Guid.Empty.
      /// </summary>
      public Guid AsGuidAttr(Action<IAttrProxy> failwith) => Get?.InstanceGuid ?? Guid.Empty;

      /// <summary>
      /// Targets are compared by instance GUID, so two references with no target are equal, and an
      /// empty reference never equals one that has a target.
      /// </summary>
      public bool ValueEquals(IAttrProxy other) => other is DynamicModObjRef objRef && Get?.InstanceGuid == objRef.Get?.InstanceGuid;

      public override string ToString()
      {
        return $"{ReferenceHolder.ToString()}->{Get.ToString()}";
      }
    }

    /// <summary>
    /// List form of a dynamic attribute; slots added through Add are DynamicModObjRef instances
    /// sharing this list's Desc.
    /// </summary>
    public class DynamicModObjRefList : ModObjRefList<ICSModelObject>, IAttrProxy
    {
      public DynamicAttrDesc Desc { get; }

      public DynamicModObjRefList(DynamicAttrDesc desc, CSModelObject referenceHolder, int predefinedSize = 0)
      : base(referenceHolder, eReferenceType.eNotSet)
      {
        // Desc is assigned before the placeholder slots are added, so they carry it; the base
        // constructor gets no predefined size and adds none.
        Desc = desc;
        for (var i = 0; i < predefinedSize; i++)
        {
          Add(null);
        }
      }

      object IAttrProxy.Value => AsReadOnlyList();

      /// <summary>
      /// Replaces the base Add so that slots are dynamic references; each reference registers with
      /// the holder and the target in its own constructor.
      /// </summary>
      public override void Add(ICSModelObject item)
      {
        var modObjRef = new DynamicModObjRef(Desc, _referenceHolder, item);
        _modObjRefs.Add(modObjRef);
        OnCollectionChanged(modObjRef);
      }

      /// <summary>
      /// Equal only to another dynamic list of the same length whose slots hold targets with
      /// matching instance GUIDs in the same order, with empty slots matching empty slots. Example:
      /// [A, null] equals [A, null] but not [null, A].
      /// </summary>
      public bool ValueEquals(IAttrProxy other)
      {
        if (other is DynamicModObjRefList refList)
          if (refList.Count == Count)
          {
            for (var i = 0; i < Count; i++)
            {
              Guid? thisOne = this[i]?.InstanceGuid;
              Guid? otherOne = refList[i]?.InstanceGuid;
              if (thisOne != otherOne)
                return false;
            }

            return true;
          }
          else
            return false;
        return false;
      }
    }

    /// <summary>
    /// Ordered list of targets in which each slot is its own ModObjRef registered with the holder,
    /// so list items appear in the holder's Refs and in each target's BackRefs.
    /// </summary>
    public class ModObjRefList<T> : ModObjRefBase<T>, INotifyCollectionChanged, IList<T>, IReadOnlyList<T> where T : class, ICSModelObject
    {
      private event EventHandler ValueChanged;

      protected void OnValueChanged(object sender, EventArgs args)
      {
        ValueChanged?.Invoke(sender, args);
      }

      protected readonly List<ModObjRef<T>> _modObjRefs = new List<ModObjRef<T>>();

      public ModObjRefList(CSModelObject referenceHolder, eReferenceType referenceType = eReferenceType.eNotSet,
      int predefinedSize = 0, EventHandler handleValueChange = null)
        : base(referenceHolder, referenceType)
      {
        for (var i = 0; i < predefinedSize; i++)
        {
          Add(null);
        }

        // Assigned after the placeholder slots exist, yet those slots still forward to it, because
        // OnValueChanged reads the event when it is invoked, not when it is subscribed.
        ValueChanged = handleValueChange;
      }

      /// <summary>
      /// Setting an index retargets the slot's existing reference and raises no CollectionChanged.
      /// </summary>
      public T this[int index]
      {
        get => _modObjRefs[index];
        set => _modObjRefs[index].Set(value);
      }

      public IReadOnlyList<T> AsReadOnlyList()
      {
        return this;
      }

      public int Count => _modObjRefs.Count;
      public bool IsReadOnly => false;

      public event NotifyCollectionChangedEventHandler CollectionChanged;

      protected void OnCollectionChanged(ModObjRef<T> modObjRef)
      {
        CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, modObjRef));
      }

      /// <summary>
      /// The new slot forwards its changes to this list's ValueChanged and takes the list's
      /// reference type.
      /// </summary>
      public virtual void Add(T item)
      {
        var mObjRef = new ModObjRef<T>(_referenceHolder, OnValueChanged, ReferenceType);
        mObjRef.Set(item);
        _modObjRefs.Add(mObjRef);
        OnCollectionChanged(mObjRef);
      }

      public void AddMultiple(IEnumerable<T> collection)
      {
        foreach (var item in collection)
        {
          Add(item);
        }
      }

      /// <summary>
      /// Detaches each slot from its target and unregisters it from the holder, then raises a
      /// single Reset event.
      /// </summary>
      public void Clear()
      {
        foreach (var modObjRef in _modObjRefs)
        {
          modObjRef.Set(null);
          _referenceHolder._refs.Remove(modObjRef);
        }

        _modObjRefs.Clear();
        CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
      }

      /// <summary>
      /// Compares targets by reference; null matches an empty slot.
      /// </summary>
      public bool Contains(T item)
      {
        foreach (var modObjRef in _modObjRefs)
        {
          if (modObjRef.Get == item)
            return true;
        }

        return false;
      }

      public void CopyTo(T[] array, int arrayIndex)
      {
        _modObjRefs.Select(x => x.Get).ToList().CopyTo(array, arrayIndex);
      }

      /// <summary>
      /// Yields the targets, with null for empty slots.
      /// </summary>
      public IEnumerator<T> GetEnumerator()
      {
        return _modObjRefs.Select(x => x.Get).GetEnumerator();
      }

      public int IndexOf(T item)
      {
        for (var i = 0; i < _modObjRefs.Count; i++)
        {
          if (_modObjRefs[i].Get == item)
            return i;
        }

        return -1;
      }

      public void SetRefAt(int index, T item)
      {
        _modObjRefs[index].Set(item);
      }

      /// <summary>
      /// Works like Add but at a given position; the Add event carries the index.
      /// </summary>
      public void Insert(int index, T item)
      {
        var mObjRef = new ModObjRef<T>(ReferenceHolder, OnValueChanged, ReferenceType);
        mObjRef.Set(item);
        _modObjRefs.Insert(index, mObjRef);
        CollectionChanged?.Invoke(this,
          new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, mObjRef, index));
      }

      /// <summary>
      /// Removes only the first slot holding the item. The slot is unregistered and the Remove
      /// event is raised before the slot is detached from its target.
      /// </summary>
      public bool Remove(T item)
      {
        for (var i = 0; i < _modObjRefs.Count; i++)
        {
          var modObjRef = _modObjRefs[i];
          if (modObjRef.Get != item)
            continue;

          _referenceHolder._refs.Remove(modObjRef);
          _modObjRefs.Remove(modObjRef);
          CollectionChanged?.Invoke(this,
            new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, modObjRef, i));
          modObjRef.Set(null);
          return true;
        }
        return false;
      }

      /// <summary>
      /// Same steps as Remove, for a known position.
      /// </summary>
      public void RemoveAt(int index)
      {
        var modObjRef = _modObjRefs[index];
        _referenceHolder._refs.Remove(modObjRef);
        _modObjRefs.RemoveAt(index);
        CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, modObjRef, index));
        modObjRef.Set(null);
      }

      IEnumerator IEnumerable.GetEnumerator()
      {
        return _modObjRefs.Select(x => x.Get).GetEnumerator();
      }

      public override string ToString()
      {
        return $"RefHolder: {ReferenceHolder.ToString()}" +
               $"References: {this.Select(r => r.ToString()).Aggregate((a,b) => $"{a}{Environment.NewLine}{b}")}";
      }
    }

    /// <summary>
    /// Read-only view over a live ModObjRefList: reads go through to the list, and SetRefAt can
    /// still retarget a slot without adding or removing one.
    /// </summary>
    public class ReadOnlyModObjRefList<T> : ReadOnlyCollection<T> where T : class, ICSModelObject
    {
      private readonly Action<int, T> _setRefAtAction;
      private ModObjRefList<T> _innerModObjRefList;

      public ReadOnlyModObjRefList(ModObjRefList<T> modObjRefList) : base(modObjRefList)
      {
        _innerModObjRefList = modObjRefList;
        _setRefAtAction = modObjRefList.SetRefAt;
      }

      public void SetRefAt(int index, T obj)
      {
        _setRefAtAction(index, obj);
      }

      public override string ToString()
      {
        return $"Readonly {_innerModObjRefList.ToString()}";
      }
    }

    /// <summary>
    /// Serializable form of a model object that rebuilds the object on deserialization.
    /// </summary>
    [DataContract]
    public abstract class CSModelObjectProxy<T> : IDeserializationProxy<T> where T : CSModelObject
    {
      public Type TargetType => typeof(T);

      [DataMember] public Dictionary<string, IAttrProxy> DynamicAttrs { get; } = new Dictionary<string, IAttrProxy>();

      [DataMember]
      public Guid InstanceGuid { get; set; } = Guid.Empty;

      [DataMember]
      public Guid OwnerGuid { get; set; } = Guid.Empty;

      /// <summary>
      /// Counts as set only when the instance GUID is non-empty and the derived proxy also reports
      /// itself set.
      /// </summary>
      public bool IsSet => InstanceGuid != Guid.Empty && IsSetDerived;
      protected abstract bool IsSetDerived { get; }

      /// <summary>
      /// The rebuilt object receives this proxy's dictionary itself, not a copy.
      /// </summary>
      private T DeserializerFunc()
      {
        var ret = DeserializeDerived();
        ret._dynamicAttrs = DynamicAttrs;
        return ret;
      }

      public T Deserialize(IErrorHandler errorHandler)
      {
        return errorHandler.TryDeserializing(this, DeserializerFunc);
      }

      protected abstract T DeserializeDerived();
    }

    [DataContract]
    public abstract class CSModelObjectLayeredProxy<T> : CSModelObjectProxy<T>
      where T : CSModelObjectLayered
    {
      [DataMember]
      public CSModelObject Layer { get; set; }

      /// <summary>
      /// Sealed so every layered proxy sets Layer after its own build step; a null result is
      /// returned unchanged.
      /// </summary>
      protected sealed override T DeserializeDerived()
      {
        var ret = DeserializeLayeredDerived();
        // ReSharper disable once RedundantCheckBeforeAssignment
        if (ret != null) ret.Layer = Layer;
        return ret;
      }

      protected abstract T DeserializeLayeredDerived();
    }
  }
}
