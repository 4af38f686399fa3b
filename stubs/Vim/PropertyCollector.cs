// Stand-in for the management server's API (Vmomi property collector): reports the inventory objects a filter selects and waits for their changes.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Vmomi.Core;
using Vmomi.Core.PropertyCollector;
using VmomiSupport;
using ManagedObject = VirtualInfrastructure.ManagedObject;

namespace Vmomi
{
    public class PropertyCollector : ManagedObject
    {
        public class SelectionSpec
        {
            public string Name { get; set; }
        }

        public class SelectionSpecArray : VmomiArray<SelectionSpec>
        {
            public SelectionSpecArray(SelectionSpec[] values) : base(values) { }
        }

        public class PropertySpec
        {
            public Type Type { get; set; }
            public bool? All { get; set; }
            public PropertyPathArray PathSet { get; set; }
            public static PropertySpec NewInstance() { return new PropertySpec(); }
        }

        public class PropertySpecArray : VmomiArray<PropertySpec>
        {
            public PropertySpecArray(PropertySpec[] values) : base(values) { }
        }

        public class ObjectSpec
        {
            public ManagedObject Obj { get; set; }
            public SelectionSpecArray SelectSet { get; set; }
        }

        public class ObjectSpecArray : VmomiArray<ObjectSpec>
        {
            public ObjectSpecArray(ObjectSpec[] values) : base(values) { }
        }

        public class FilterSpec
        {
            public PropertySpecArray PropSet { get; set; }
            public ObjectSpecArray ObjectSet { get; set; }
        }

        // Per filter: the objects last reported, with the version they were reported at.
        private readonly Dictionary<FilterSpec, Dictionary<ManagedObject, int>> filters = new Dictionary<FilterSpec, Dictionary<ManagedObject, int>>();
        private bool destroyed;
        private int version;

        public PropertyCollector CreatePropertyCollector()
        {
            return Service.Add(new PropertyCollector(), null);
        }

        /// <summary>
        /// The spec itself is returned as the filter and partialUpdates is ignored, whereas the
        /// real collector creates a property filter managed object.
        /// </summary>
        public object CreateFilter(FilterSpec spec, bool partialUpdates)
        {
            lock (Service.Sync)
                filters[spec] = new Dictionary<ManagedObject, int>();
            return spec;
        }

        /// <summary>
        /// An empty version returns every selected object as "enter"; otherwise this blocks until
        /// an object enters, leaves or changes, or the collector is destroyed.
        /// </summary>
        public UpdateSet WaitForUpdates(string version)
        {
            lock (Service.Sync)
            {
                if (string.IsNullOrEmpty(version))
                    foreach (Dictionary<ManagedObject, int> seen in filters.Values)
                        seen.Clear();
                while (true)
                {
                    if (destroyed)
                        throw new Vmomi.Fault.RequestCanceled();
                    FilterUpdateArray set = new FilterUpdateArray();
                    foreach (KeyValuePair<FilterSpec, Dictionary<ManagedObject, int>> f in filters)
                    {
                        ObjectUpdateArray updates = Diff(f.Key, f.Value);
                        if (updates.Count > 0)
                            set.Add(new FilterUpdate { Filter = f.Key, ObjectSet = updates });
                    }
                    // A non-empty version only means "since the last reply", because the diff is
                    // against what this collector last reported, whereas the real collector
                    // reports changes since the given version.
                    if (set.Count > 0 || string.IsNullOrEmpty(version))
                        return new UpdateSet { Version = (++this.version).ToString(), FilterSet = set };
                    Monitor.Wait(Service.Sync);
                }
            }
        }

        public ObjectContentArray RetrieveContents(FilterSpec[] specSet)
        {
            ObjectContentArray result = new ObjectContentArray();
            lock (Service.Sync)
                foreach (FilterSpec spec in specSet)
                    foreach (ManagedObject mo in Select(spec).Keys)
                        result.Add(new ObjectContent { Obj = mo });
            return result;
        }

        public void Destroy()
        {
            lock (Service.Sync)
            {
                destroyed = true;
                Monitor.PulseAll(Service.Sync);
            }
        }

        // The objects of the spec's property types found below its start objects.
        private static Dictionary<ManagedObject, int> Select(FilterSpec spec)
        {
            Dictionary<ManagedObject, int> found = new Dictionary<ManagedObject, int>();
            // Select sets and traversal specs are ignored, and every entity below the start object
            // is walked through Children, whereas the real collector only follows the given
            // traversal specs.
            foreach (ObjectSpec os in spec.ObjectSet)
                foreach (ManagedEntity me in ((ManagedEntity)os.Obj).Tree())
                    if (spec.PropSet.Any(p => p.Type.IsInstanceOfType(me)))
                        found[me] = me is HostSystem ? ((HostSystem)me).Version : 0;
            return found;
        }

        private static ObjectUpdateArray Diff(FilterSpec spec, Dictionary<ManagedObject, int> seen)
        {
            ObjectUpdateArray updates = new ObjectUpdateArray();
            Dictionary<ManagedObject, int> now = Select(spec);
            foreach (KeyValuePair<ManagedObject, int> o in now)
            {
                int was;
                if (!seen.TryGetValue(o.Key, out was))
                    updates.Add(new ObjectUpdate { Kind_ = ObjectUpdate.Kind.enter, Obj = o.Key, ChangeSet = Changes(spec, o.Key) });
                else if (was != o.Value)
                    updates.Add(new ObjectUpdate { Kind_ = ObjectUpdate.Kind.modify, Obj = o.Key, ChangeSet = Changes(spec, o.Key) });
            }
            foreach (ManagedObject gone in seen.Keys.Where(k => !now.ContainsKey(k)))
                updates.Add(new ObjectUpdate { Kind_ = ObjectUpdate.Kind.leave, Obj = gone, ChangeSet = new ChangeArray() });
            seen.Clear();
            foreach (KeyValuePair<ManagedObject, int> o in now)
                seen.Add(o.Key, o.Value);
            return updates;
        }

        // One "assign" change per requested property, in the order of the spec's paths.
        private static ChangeArray Changes(FilterSpec spec, ManagedObject mo)
        {
            ChangeArray changes = new ChangeArray();
            foreach (PropertySpec ps in spec.PropSet.Where(p => p.Type.IsInstanceOfType(mo)))
                foreach (PropertyPath path in ps.PathSet)
                    changes.Add(new Change { Name = path, Op_ = Change.Op.assign });
            return changes;
        }
    }
}

namespace Vmomi.Core
{
    public class PropertyPath
    {
        public PropertyPath(Type type, string path)
        {
            Value = path;
        }

        public string Value { get; private set; }
    }

    public class PropertyPathArray : VmomiArray<PropertyPath>
    {
    }
}

namespace Vmomi.Core.PropertyCollector
{
    public class TraversalSpec : global::Vmomi.PropertyCollector.SelectionSpec
    {
        public Type Type { get; set; }
        public PropertyPath Path { get; set; }
        public global::Vmomi.PropertyCollector.SelectionSpecArray SelectSet { get; set; }
        public static TraversalSpec NewInstance() { return new TraversalSpec(); }
    }

    public class ObjectSpec : global::Vmomi.PropertyCollector.ObjectSpec
    {
        public static ObjectSpec NewInstance() { return new ObjectSpec(); }
    }

    public class FilterSpec : global::Vmomi.PropertyCollector.FilterSpec
    {
    }

    public class UpdateSet
    {
        public string Version { get; set; }
        public FilterUpdateArray FilterSet { get; set; }
    }

    public class FilterUpdate
    {
        public object Filter { get; set; }
        public ObjectUpdateArray ObjectSet { get; set; }
    }

    public class FilterUpdateArray : VmomiArray<FilterUpdate>
    {
    }

    public class ObjectUpdate
    {
        public enum Kind { modify, enter, leave }
        public Kind Kind_ { get; set; }
        public VirtualInfrastructure.ManagedObject Obj { get; set; }
        public ChangeArray ChangeSet { get; set; }
    }

    public class ObjectUpdateArray : VmomiArray<ObjectUpdate>
    {
    }

    public class Change
    {
        public enum Op { add, remove, assign, indirectRemove }
        public PropertyPath Name { get; set; }
        public Op Op_ { get; set; }
    }

    public class ChangeArray : VmomiArray<Change>
    {
    }

    public class ObjectContent
    {
        public VirtualInfrastructure.ManagedObject Obj { get; set; }
    }

    public class ObjectContentArray : VmomiArray<ObjectContent>
    {
    }
}
