/*
 * Hands out integer ids to reference objects in order of registration and looks them up by id.
 */
using System.Collections.Generic;
using Talnovia.ServiceModel;

namespace Mirelio.Nodes
{
    public class ReferencesTable :
        ServiceObject,
        IReferencesTable
    {
        protected List<IReferenceObject> _objects;

        public ReferencesTable()
        {
            _objects = new List<IReferenceObject>();
        }

        public int RegisterObject(IReferenceObject obj)
        {
            lock (_objects)
            { 
                if (_objects.Count >= _objects.Capacity)
                    _objects.Capacity += 100;
                // The id is the object's list position, so ids run 0, 1, 2 in registration order
                // and GetObject(id) indexes straight back to it.
                obj.ReferenceId = _objects.Count;
                _objects.Add(obj);
                return obj.ReferenceId;
            }
        }

        public IReferenceObject GetObject(int id)
        {
            return _objects[id];
        }
    }
}
