/*
 * Describes per-field changes to an AudioClipSettings. Each field has a modifier that passes its
 * input through unchanged, or replaces, offsets or scales it, and Modify runs all of them to build
 * a new settings object. Bool, string and enum modifiers use the base rule of replace or pass
 * through. The int and float modifiers add arithmetic, chosen by an enum.
 */
using UnityEngine;
using System;

namespace Framework.Sound
{
    public interface IVariableModifier<T>
    {
        T Apply(T input);
    }


    public abstract class VarModifier<T> : IVariableModifier<T>
    {
        
        public bool applyModifier = false;

        public T value;

        /// <summary>
        /// When applyModifier is false the input comes back unchanged; when it is true, value
        /// replaces the input. For example, an enabled bool modifier with value false turns true
        /// into false.
        /// </summary>
        public virtual T Apply(T input)
        {
            return applyModifier ? value : input;
        }
    }

    [Serializable]
    public class IntVarModifier : VarModifier<int>
    {
        public SetAddSubModTypes modification;

        public override int Apply( int input )
        {
          if ( !applyModifier ) return input;

          int result = input;

          // A modification value with no matching case leaves result equal to input. Example:
          // priority 128 with Add and value 10 gives 138, and with Set it gives 10.
          switch ( modification )
          {
            case SetAddSubModTypes.Add :
              result = input + this.value;
              break;
            case SetAddSubModTypes.Sub :
              result = input - this.value;
              break;
            case SetAddSubModTypes.Set :
              result = this.value;
              break;
            
          }
          return result;
        }
    }

    /// <summary>
    /// Works on enum values cast to int, so it can only replace a value. Modify casts rolloffMode
    /// to int and back around the call.
    /// </summary>
    [Serializable]
    public class EnumVarModifier : VarModifier<int>
    {
        
    }

    [Serializable]
    public class FloatVarModifier : VarModifier<float>
    {
        public SetAddSubDivMultTypes modification;

        public override float Apply( float input )
        {
          if ( !applyModifier ) return input;   

          float result = input;
                      
          // Mult and Div scale the input: a volume of 0.8 with Mult 0.5 gives 0.4, and with Div
          // 0.5 gives 1.6. Results are not clamped to the settings' ranges.
          switch ( modification )
          {
            case SetAddSubDivMultTypes.Add :
              result = input + this.value;
              break;
            case SetAddSubDivMultTypes.Sub :
              result = input - this.value;
              break;
            case SetAddSubDivMultTypes.Set :
              result = this.value;
              break;
            case SetAddSubDivMultTypes.Mult :
              result = input * this.value;
              break;
            case SetAddSubDivMultTypes.Div :
              result = input / this.value;
              break;            
          }
          return result;
        }
    }

    [Serializable]
    public class BoolVarModifier : VarModifier<bool>
    {

    }

    [Serializable]
    public class StringVarModifier : VarModifier<string>
    {

    }

    [Serializable]
    public class AudioClipSettingsModifier
    {
        public BoolVarModifier loop;
        public IntVarModifier maxSimultaneous;
        public IntVarModifier maxPerFrameWindow;
        public IntVarModifier frameWindow;
        public BoolVarModifier follow; //dependent on if audio 'source' exists
        public IntVarModifier priority;
        public FloatVarModifier volume;
        public FloatVarModifier pitch;
        public FloatVarModifier dopplerLevel;
        public EnumVarModifier rolloffMode;
        public FloatVarModifier minDistance;
        public FloatVarModifier panLevel;
        public FloatVarModifier spread;
        public FloatVarModifier maxDistance;


        /// <summary>
        /// Returns a new object on every call and never changes inSettings. Every modifier field is
        /// dereferenced, so all of them must be assigned. A null input starts from the shared
        /// defaultSettings instance.
        /// </summary>
        public AudioClipSettings Modify(AudioClipSettings inSettings)
        {
            // if there are no settings at all, start with the default
            if(inSettings == null) inSettings = AudioClipSettings.defaultSettings;

            // clip name stays intact, no modifier for that
            return new AudioClipSettings
            {
                audioClipName = inSettings.audioClipName,
                loop = this.loop.Apply(inSettings.loop),
                maxSimultaneous = this.maxSimultaneous.Apply(inSettings.maxSimultaneous),
                maxPerFrameWindow = this.maxPerFrameWindow.Apply(inSettings.maxPerFrameWindow),
                frameWindow = this.frameWindow.Apply(inSettings.frameWindow),
                follow = this.follow.Apply(inSettings.follow),
                priority = this.priority.Apply(inSettings.priority),
                volume = this.volume.Apply(inSettings.volume),
                pitch =  this.pitch.Apply(inSettings.pitch),
                dopplerLevel = this.dopplerLevel.Apply(inSettings.dopplerLevel),
                rolloffMode = (AudioRolloffMode)this.rolloffMode.Apply((int)inSettings.rolloffMode),
                minDistance = this.minDistance.Apply(inSettings.minDistance),
                panLevel = this.panLevel.Apply(inSettings.panLevel),
                spread = this.spread.Apply(inSettings.spread),
                maxDistance = this.maxDistance.Apply(inSettings.maxDistance)
            };
        }
    }
}
