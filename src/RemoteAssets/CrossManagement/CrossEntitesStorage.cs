/*
 * ScriptableObject asset that lists CrossEntity records and mirrors them into a HashSet when
 * enabled, for lookups by tag. AddEntry and IsEntityReady build a new CrossEntity from the tag, so
 * matching relies on CrossEntity equality. AddEntry rebuilds the serialized array from the set
 * after each add.
 */
using RemoteAssets.CrossManagement.Utils;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace RemoteAssets.CrossManagement
{
    [CreateAssetMenu(menuName = "Alvevan/Remote assets/Cross entities storage")]
    public class CrossEntitesStorage : ScriptableObject {
        public CrossEntity[] entities;

        private HashSet<CrossEntity> _entitiesHashSet;

        void OnEnable()
        {
            if (entities != null)
            {
                _entitiesHashSet = new HashSet<CrossEntity>(entities);
            }
        }

        public void AddEntry(string tag)
        {
            var entity = new CrossEntity(tag);
            _entitiesHashSet.Add(entity);
            // The array follows the set's enumeration order, which need not be insertion order.
            entities = _entitiesHashSet.ToArray();
        }

        public bool IsEntityReady(string tag)
        {
            return _entitiesHashSet.Contains(new CrossEntity(tag));
        }
    } 
}
