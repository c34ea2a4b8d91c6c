// Stand-in for Matrix Vision's mvIMPACT Acquire .NET API: change notification for properties.
using System;
using System.Collections.Generic;
using mvDeviceManager;

namespace mv.impact.acquire
{
    /// <summary>
    /// Derived classes override execute, which runs whenever a registered component changes.
    /// </summary>
    public class ComponentCallback : IDisposable
    {
        private readonly object userData;
        private readonly List<Feature> registered = new List<Feature>();

        public ComponentCallback(object pUserData)
        {
            userData = pUserData;
        }

        public virtual void execute(Component c, object pUserData)
        {
        }

        public bool registerComponent(Component c)
        {
            lock (registered)
            {
                if (registered.Contains(c.feature)) return false;
                registered.Add(c.feature);
            }

            c.feature.Changed += OnChanged;
            return true;
        }

        public void Dispose()
        {
            Feature[] features;
            lock (registered)
            {
                features = registered.ToArray();
                registered.Clear();
            }

            foreach (var feature in features)
            {
                feature.Changed -= OnChanged;
            }
        }

        private void OnChanged(Feature feature)
        {
            execute(new Component(feature), userData);
        }
    }
}
