// Stand-in for the enemy AI plug-in (RAIN), not the plug-in: the rig, sensors, working memory and
// motor that EnemyController drives, written from its calls. See the README.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace RAIN.Core
{
    public class AIRig : MonoBehaviour
    {
        public AI AI = new AI();
    }

    [Serializable]
    public class AI
    {
        public Perception.Senses Senses = new Perception.Senses();
        public Memory.WorkingMemory WorkingMemory = new Memory.WorkingMemory();
        public Motion.Motor Motor = new Motion.Motor();
    }
}

namespace RAIN.Perception
{
    [Serializable]
    public class Senses
    {
        public List<Sensors.Sensor> Sensors = new List<Sensors.Sensor>();
    }
}

namespace RAIN.Perception.Sensors
{
    [Serializable]
    public class Sensor
    {
        public string SensorName;
    }

    [Serializable]
    public class VisualSensor : Sensor
    {
        public float Range;
    }
}

namespace RAIN.Memory
{
    /// <summary>
    /// Items are kept by name and can be read back.
    /// </summary>
    [Serializable]
    public class WorkingMemory
    {
        private readonly Dictionary<string, object> _items = new Dictionary<string, object>();

        public void SetItem<T>(string name, T value)
        {
            _items[name] = value;
        }

        public T GetItem<T>(string name)
        {
            return _items.TryGetValue(name, out var value) ? (T)value : default(T);
        }
    }
}

namespace RAIN.Motion
{
    [Serializable]
    public class Motor
    {
        internal int stops;

        public void Stop()
        {
            stops++;
        }
    }
}
