// Stands in for the Entitas 0.3x runtime: matchers (AllOf, AnyOf, NoneOf over component indices) and the
// triggers of reactive systems (matcher.OnEntityAdded()). Equal matchers share one group in a pool.
using System.Collections.Generic;
using System.Linq;

namespace Entitas
{
    public interface IMatcher
    {
        int[] indices { get; }

        bool Matches(Entity entity);
    }

    public class Matcher : IMatcher
    {
        int[] _allOfIndices;
        int[] _anyOfIndices;
        int[] _noneOfIndices;

        public int[] indices
        {
            get
            {
                var all = new List<int>();
                if (_allOfIndices != null) all.AddRange(_allOfIndices);
                if (_anyOfIndices != null) all.AddRange(_anyOfIndices);
                if (_noneOfIndices != null) all.AddRange(_noneOfIndices);
                return all.Distinct().ToArray();
            }
        }

        public static Matcher AllOf(params int[] indices)
        {
            var matcher = new Matcher();
            matcher._allOfIndices = distinctIndices(indices);
            return matcher;
        }

        public static Matcher AllOf(params IMatcher[] matchers)
        {
            return AllOf(mergeIndices(matchers));
        }

        public Matcher AnyOf(params IMatcher[] matchers)
        {
            _anyOfIndices = distinctIndices(mergeIndices(matchers));
            return this;
        }

        public Matcher NoneOf(params IMatcher[] matchers)
        {
            _noneOfIndices = distinctIndices(mergeIndices(matchers));
            return this;
        }

        public bool Matches(Entity entity)
        {
            return (_allOfIndices == null || entity.HasComponents(_allOfIndices))
                && (_anyOfIndices == null || entity.HasAnyComponent(_anyOfIndices))
                && (_noneOfIndices == null || !entity.HasAnyComponent(_noneOfIndices));
        }

        public override bool Equals(object obj)
        {
            var other = obj as Matcher;
            return other != null
                && sameIndices(_allOfIndices, other._allOfIndices)
                && sameIndices(_anyOfIndices, other._anyOfIndices)
                && sameIndices(_noneOfIndices, other._noneOfIndices);
        }

        public override int GetHashCode()
        {
            int hash = 17;
            hash = hash * 31 + indicesHash(_allOfIndices);
            hash = hash * 31 + indicesHash(_anyOfIndices);
            hash = hash * 31 + indicesHash(_noneOfIndices);
            return hash;
        }

        /// <summary>
        /// Every index of every matcher given is merged here, however many it has; Entitas instead
        /// throws a MatcherException when a matcher passed to AllOf, AnyOf or NoneOf has other than
        /// exactly one index.
        /// </summary>
        static int[] mergeIndices(IMatcher[] matchers)
        {
            return matchers.SelectMany(m => m.indices).ToArray();
        }

        static int[] distinctIndices(int[] indices)
        {
            return indices.Distinct().OrderBy(i => i).ToArray();
        }

        static bool sameIndices(int[] a, int[] b)
        {
            if (a == null || b == null)
            {
                return a == b;
            }
            return a.SequenceEqual(b);
        }

        static int indicesHash(int[] indices)
        {
            if (indices == null)
            {
                return 0;
            }
            int hash = 1;
            foreach (var index in indices)
            {
                hash = hash * 31 + index + 1;
            }
            return hash;
        }
    }

    public struct TriggerOnEvent
    {
        public IMatcher trigger;
        public GroupEventType eventType;

        public TriggerOnEvent(IMatcher trigger, GroupEventType eventType)
        {
            this.trigger = trigger;
            this.eventType = eventType;
        }
    }

    public static class IMatcherExtension
    {
        public static TriggerOnEvent OnEntityAdded(this IMatcher matcher)
        {
            return new TriggerOnEvent(matcher, GroupEventType.OnEntityAdded);
        }
    }
}
