/*
 * Completes once at least AggroTarget distinct objects have kept aggro on the player for longer
 * than AggroDuration seconds without a break. AggroPlayer and DeaggroPlayer events add and remove
 * objects in a set. Update checks the set size each frame and stamps the time the threshold was
 * first reached, and CompletedPercentage turns the elapsed time into a fraction.
 */
using System.Collections.Generic;
using CoreGame;
using UnityEngine;

namespace Fallen.Potentials
{
    public class PlayerAggroPotential : Potential
    {
        public HashSet<GameObject> AggroTargets = new HashSet<GameObject>();
        public int AggroTarget = 1;
        public float AggroDuration = 5f;
        /// <summary>
        /// float.MinValue marks that the threshold is not met, and any negative value counts as
        /// unset, so a level time of zero still works as a real stamp.
        /// </summary>
        public float FirstTimeAtTarget = float.MinValue;
        
        public void Update()
        {
            if (AggroTargets.Count >= AggroTarget)
            {
                if (FirstTimeAtTarget < 0f)
                {
                    FirstTimeAtTarget = Time.timeSinceLevelLoad;
                }
                PotentialUpdate.Invoke();
                if (FirstTimeAtTarget + AggroDuration < Time.timeSinceLevelLoad)
                {
                    CompletePotential();
                }
            }
            else
            {
                FirstTimeAtTarget = float.MinValue;
                PotentialUpdate.Invoke();
            }
        }

        public void OnEnable()
        {
            AggroTargets.Clear();
            Game.Triggers.AggroPlayer.AddListener(PushAggro);
            Game.Triggers.DeaggroPlayer.AddListener(PopAggro);
        }

        public void OnDisable()
        {
            Game.Triggers.AggroPlayer.RemoveListener(PushAggro);
            Game.Triggers.DeaggroPlayer.RemoveListener(PopAggro);
        }

        /// <summary>
        /// A repeated aggro from the same object never raises the count, and the HashSet would
        /// ignore it anyway.
        /// </summary>
        public void PushAggro(GameObject entity)
        {
            if (!AggroTargets.Contains(entity))
            {
                AggroTargets.Add(entity);
            }
        }

        public void PopAggro(GameObject entity)
        {
            AggroTargets.Remove(entity);
        }

        public override float CompletedPercentage
        {
            get
            {
                if (AggroDuration <= 0f || FirstTimeAtTarget < 0f)
                {
                    return 0f;
                }
                // For example, AggroDuration 5 with 2 seconds held gives 0.4. There is no upper
                // clamp, so the value passes 1 once the duration is exceeded.
                return Mathf.Max(0f, (Time.timeSinceLevelLoad - FirstTimeAtTarget) / AggroDuration);
            }
        }
    }
}
