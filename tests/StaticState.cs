/*
 * Puts the game's static fields back to their pre-boot values. The first Restore call only
 * records: it runs each class constructor in the game's assembly, then stores every writable
 * static field's value and whether that value was an empty collection. Later calls write those
 * values back and clear the collections that were empty, so the first call has to come before any
 * boot.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Tests
{
    /// <summary>Each test boots as a fresh process would: the game's static fields go back to the
    /// values they had before the first boot, and collections that were empty then are emptied.</summary>
    static class StaticState
    {
        /// <summary>
        /// One entry per writable static field: the field, the object it held, and whether that
        /// object was an empty collection.
        /// </summary>
        static List<(FieldInfo field, object value, bool empty)> snapshot;

        static IEnumerable<Type> GameTypes()
        {
            // Types with open generic parameters are skipped. Closed generic base types from the
            // same assembly are added, since each such construction has its own static fields;
            // Distinct drops repeats.
            var types = typeof(StartFlag).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters).ToList();
            var closed = types.SelectMany(t => Bases(t)).Where(t => t.IsConstructedGenericType && t.Assembly == typeof(StartFlag).Assembly);
            return types.Concat(closed).Distinct();
        }

        static IEnumerable<Type> Bases(Type t)
        {
            for (var b = t.BaseType; b != null; b = b.BaseType) yield return b;
        }

        public static void Restore()
        {
            if (snapshot == null)
            {
                snapshot = new List<(FieldInfo, object, bool)>();
                foreach (var t in GameTypes())
                {
                    // The class constructor runs first so the snapshot holds initialized values
                    // rather than defaults.
                    RuntimeHelpers.RunClassConstructor(t.TypeHandle);
                    foreach (var f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        // Constants and readonly fields are left out of the snapshot.
                        if (f.IsLiteral || f.IsInitOnly) continue;
                        var v = f.GetValue(null);
                        snapshot.Add((f, v, (v as ICollection)?.Count == 0));
                    }
                }
                return;
            }
            foreach (var (field, value, empty) in snapshot)
            {
                field.SetValue(null, value);
                if (!empty) continue;
                // Only collections that were empty at the first call are cleared, and fixed-size
                // lists such as arrays are skipped.
                if (value is IDictionary d) d.Clear();
                else if (value is IList l && !l.IsFixedSize) l.Clear();
            }
        }
    }
}
