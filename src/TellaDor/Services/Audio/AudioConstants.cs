/*
 * Holds the audio names the managers hand to the audio service, grouped into nested static classes
 * by kind: banks, events, states, switches, aux buses, parameters and auxiliary sends. Bank
 * entries keep their string as Id, and two AuxiliarySends entries take numeric ids. Every other
 * entry is built from a name alone, so its numeric Id (and Group for AudioGroupID) keeps the
 * default 0 and only Name carries a value. EnvironmentAudioManager compares AudioGroupID values
 * with ==, which compares references because that class has no operator overload, so both sides
 * must use the same static instance.
 */
namespace TellaDor.Services.Audio
{
    /// <summary>
    /// The nested classes expose public static fields that are not readonly; reassigning one would
    /// make reference comparisons against it fail wherever the old instance is still stored, such
    /// as EnvironmentAudioManager.currentGroup.
    /// </summary>
    public static class AudioConstants
    {

        /// <summary>
        /// Names for GlobalAudioService.LoadBank and UnloadBank(AudioBankId), which pass bank.Id,
        /// the string given here, to AkBankManager.
        /// </summary>
        public static class Bank
        {

            /// <summary>
            /// Used as GlobalAudioService's defaultBank, which Dispose unloads after stopping all
            /// sounds.
            /// </summary>
            public static AudioBankId SMBSoundBank = new AudioBankId("SMBSoundBank");
            public static AudioBankId Lift = new AudioBankId("Lift");
            public static AudioBankId SMP = new AudioBankId("SMP");
            public static AudioBankId GLP = new AudioBankId("GLP");
            /// <summary>
            /// A bank literally named "None"; nothing here treats it as an empty value, so passing
            /// it to LoadBank asks AkBankManager for a bank of that name.
            /// </summary>
            public static AudioBankId None = new AudioBankId("None");
        }

        /// <summary>
        /// Event names. The AudioID overload of PlayEvent reads Id, which is 0 for these entries,
        /// so the managers pass .Name to the string overload, e.g. Indicadores_On.Name posts the
        /// event "Indicadores_On" by name.
        /// </summary>
        public static class Event
        {

            public static AudioID Calado = new AudioID("Calado");
            public static AudioID Collision_Hard = new AudioID("Collision_Hard");
            public static AudioID Collision_Low = new AudioID("Collision_Low");
            public static AudioID Collision_Mid = new AudioID("Collision_Mid");
            public static AudioID Contacto = new AudioID("Contacto");
            public static AudioID Encendido_In = new AudioID("Encendido_In");
            public static AudioID Encendido_On = new AudioID("Encendido_On");
            public static AudioID Horn_Off = new AudioID("Horn_Off");
            public static AudioID Horn_On = new AudioID("Horn_On");
            public static AudioID Horn2 = new AudioID("Horn2");
            /// <summary>
            /// Indicadores_On and Indicadores_Off are posted by BlinkersAudioManager when the first
            /// indicator input turns on and when the last one turns off.
            /// </summary>
            public static AudioID Indicadores_Off = new AudioID("Indicadores_Off");
            public static AudioID Indicadores_On = new AudioID("Indicadores_On");
            /// <summary>
            /// Posted at random by EnvironmentAudioManager.UpdateManager while a rain switch is
            /// current, through the base PlayEvent, so it is tracked and stopped on Finish.
            /// </summary>
            public static AudioID Lightning = new AudioID("Lightning");
            public static AudioID Marcha_In = new AudioID("Marcha_In");
            public static AudioID Motor_Off = new AudioID("Motor_Off");
            public static AudioID On_Surface_Wind = new AudioID("On_Surface_Wind");
            public static AudioID Piloto_Error = new AudioID("Piloto_Error");
            public static AudioID Skid_Off = new AudioID("Skid_Off");
            public static AudioID Skid_On = new AudioID("Skid_On");
            /// <summary>
            /// Weather_Off and Weather_On are posted by EnvironmentAudioManager; Weather_On always
            /// follows a SetSwitch on group "Weather".
            /// </summary>
            public static AudioID Weather_Off = new AudioID("Weather_Off");
            public static AudioID Weather_On = new AudioID("Weather_On");
            public static AudioID Collision = new AudioID("Collision");
            public static AudioID Fork_Movement_DOWN = new AudioID("Fork_Movement_DOWN");
            public static AudioID Fork_Movement_DOWN_Stop = new AudioID("Fork_Movement_DOWN_Stop");
            public static AudioID Fork_Movement_L = new AudioID("Fork_Movement_L");
            public static AudioID Fork_Movement_L_Stop = new AudioID("Fork_Movement_L_Stop");
            public static AudioID Fork_Movement_Pitch_DOWN = new AudioID("Fork_Movement_Pitch_DOWN");
            public static AudioID Fork_Movement_Pitch_DOWN_Stop = new AudioID("Fork_Movement_Pitch_DOWN_Stop");
            public static AudioID Fork_Movement_Pitch_UP = new AudioID("Fork_Movement_Pitch_UP");
            public static AudioID Fork_Movement_Pitch_UP_Stop = new AudioID("Fork_Movement_Pitch_UP_Stop");
            public static AudioID Fork_Movement_R = new AudioID("Fork_Movement_R");
            public static AudioID Fork_Movement_R_Stop = new AudioID("Fork_Movement_R_Stop");
            public static AudioID Fork_Movement_UP = new AudioID("Fork_Movement_UP");
            public static AudioID Fork_Movement_UP_Stop = new AudioID("Fork_Movement_UP_Stop");
            public static AudioID Fork_Slide_Off = new AudioID("Fork_Slide_Off");
            public static AudioID Fork_Slide_On = new AudioID("Fork_Slide_On");
            public static AudioID Hit_Fork = new AudioID("Hit_Fork");
            /// <summary>
            /// Event.None is a separate instance from every other None entry in these classes, so a
            /// reference test against one None never matches another.
            /// </summary>
            public static AudioID None = new AudioID("None");
            public static AudioID Blind_Sensor_Off = new AudioID("Blind_Sensor_Off");
            public static AudioID Blind_Sensor_On = new AudioID("Blind_Sensor_On");
            public static AudioID Joint_In = new AudioID("Joint_In");
            public static AudioID Joint_Out = new AudioID("Joint_Out");
            public static AudioID Motor_In = new AudioID("Motor_In");
            public static AudioID Motor_On = new AudioID("Motor_On");
            public static AudioID Motor_Stop = new AudioID("Motor_Stop");
            public static AudioID Snowplough_Off = new AudioID("Snowplough_Off");
            public static AudioID Snowplough_On = new AudioID("Snowplough_On");
            public static AudioID Fork_On = new AudioID("Fork_On");
            public static AudioID Fork_Off = new AudioID("Fork_Off");
            public static AudioID Still_Fork_On = new AudioID("Still_Fork_On");
            public static AudioID Still_Fork_Off = new AudioID("Still_Fork_Off");
            public static AudioID Lift_Motor_In = new AudioID("Lift_Motor_In");
            public static AudioID Lift_Motor_On = new AudioID("Lift_Motor_On");
            public static AudioID Lift_Motor_Off = new AudioID("Lift_Motor_Off");
            public static AudioID Lift_Back = new AudioID("Lift_Back");
            public static AudioID Reverse_Off = new AudioID("Reverse_Off");
            public static AudioID Reverse_On = new AudioID("Reverse_On");
            public static AudioID Amb_Off = new AudioID("Amb_Off");
            public static AudioID Amb1_On = new AudioID("Amb1_On");
            public static AudioID Amb2_On = new AudioID("Amb2_On");
            public static AudioID Amb3_On = new AudioID("Amb3_On");
            public static AudioID Movement_Off = new AudioID("Movement_Off");
            public static AudioID Movement_On = new AudioID("Movement_On");
        }

        /// <summary>
        /// State group names. SetState(AudioGroupID) passes Group and Id, both 0 for these
        /// name-only entries; SetState(group, state) takes the two strings instead.
        /// </summary>
        public static class State
        {

            public static AudioGroupID Skid_None = new AudioGroupID("Skid_None");
            public static AudioGroupID Skid_Off = new AudioGroupID("Skid_Off");
            public static AudioGroupID Skid_On = new AudioGroupID("Skid_On");
            /// <summary>
            /// None_ with a trailing underscore is its own instance, distinct from Switch.None_ and
            /// AuxBus.None_ even though all three names are equal.
            /// </summary>
            public static AudioGroupID None_ = new AudioGroupID("None_");
        }

        /// <summary>
        /// Switch states named as group plus state. EnvironmentAudioManager depends on this for
        /// weather entries: it drops the 8-character "Weather_" prefix, so Weather_Rain_Low is sent
        /// as state "Rain_Low" in group "Weather", and renaming an entry changes the state string
        /// sent.
        /// </summary>
        public static class Switch
        {

            public static AudioGroupID Rodadura_Rodadura_Asfalto = new AudioGroupID("Rodadura_Rodadura_Asfalto");
            public static AudioGroupID Rodadura_Rodadura_Hierba = new AudioGroupID("Rodadura_Rodadura_Hierba");
            public static AudioGroupID Rodadura_Rodadura_Tierra = new AudioGroupID("Rodadura_Rodadura_Tierra");
            public static AudioGroupID Skid_Skid_Agua = new AudioGroupID("Skid_Skid_Agua");
            public static AudioGroupID Skid_Skid_Asfalto = new AudioGroupID("Skid_Skid_Asfalto");
            public static AudioGroupID Skid_Skid_Hierba = new AudioGroupID("Skid_Skid_Hierba");
            public static AudioGroupID Skid_Skid_Tierra = new AudioGroupID("Skid_Skid_Tierra");
            /// <summary>
            /// Weather_Hail_Hgh and Weather_Hail_High further down are two different entries;
            /// EnvironmentAudioManager's HAIL list uses this one, so the state sent at the top hail
            /// intensity is "Hail_Hgh".
            /// </summary>
            public static AudioGroupID Weather_Hail_Hgh = new AudioGroupID("Weather_Hail_Hgh");
            public static AudioGroupID Weather_Hail_Low = new AudioGroupID("Weather_Hail_Low");
            public static AudioGroupID Weather_Hail_Mid = new AudioGroupID("Weather_Hail_Mid");
            /// <summary>
            /// The three rain entries are the only switches for which
            /// EnvironmentAudioManager.UpdateManager rolls for lightning.
            /// </summary>
            public static AudioGroupID Weather_Rain_High = new AudioGroupID("Weather_Rain_High");
            public static AudioGroupID Weather_Rain_Low = new AudioGroupID("Weather_Rain_Low");
            public static AudioGroupID Weather_Rain_Mid = new AudioGroupID("Weather_Rain_Mid");
            public static AudioGroupID Weather_Snow_High = new AudioGroupID("Weather_Snow_High");
            public static AudioGroupID Weather_Snow_Low = new AudioGroupID("Weather_Snow_Low");
            public static AudioGroupID Weather_Snow_Mid = new AudioGroupID("Weather_Snow_Mid");
            /// <summary>
            /// The sentinel EnvironmentAudioManager compares against by reference to mean no
            /// weather; its intensity tables fill index 0 and every non-weather modifier with this
            /// exact instance.
            /// </summary>
            public static AudioGroupID None_ = new AudioGroupID("None_");
            /// <summary>
            /// The Collisions_Materials entries are separate from the Collision_Material entries
            /// below; Concrete appears under both prefixes.
            /// </summary>
            public static AudioGroupID Collisions_Materials_Concrete = new AudioGroupID("Collisions_Materials_Concrete");
            public static AudioGroupID Collisions_Materials_Metal = new AudioGroupID("Collisions_Materials_Metal");
            public static AudioGroupID Collisions_Materials_Wood = new AudioGroupID("Collisions_Materials_Wood");
            public static AudioGroupID Skid_Off_Skid_Off_Dry = new AudioGroupID("Skid_Off_Skid_Off_Dry");
            public static AudioGroupID Skid_Off_Skid_Off_Earth = new AudioGroupID("Skid_Off_Skid_Off_Earth");
            public static AudioGroupID Skid_Off_Skid_Off_Wet = new AudioGroupID("Skid_Off_Skid_Off_Wet");
            public static AudioGroupID Skid_Surface_Skid_Dry = new AudioGroupID("Skid_Surface_Skid_Dry");
            public static AudioGroupID Skid_Surface_Skid_Earth = new AudioGroupID("Skid_Surface_Skid_Earth");
            public static AudioGroupID Skid_Surface_Skid_Frozen = new AudioGroupID("Skid_Surface_Skid_Frozen");
            public static AudioGroupID Skid_Surface_Skid_Wet = new AudioGroupID("Skid_Surface_Skid_Wet");
            public static AudioGroupID Weather_Hail_High = new AudioGroupID("Weather_Hail_High");
            /// <summary>
            /// The five Collision_Material suffixes match the member names of
            /// BaseAudioManager.CollisionMaterial.
            /// </summary>
            public static AudioGroupID Collision_Material_Box = new AudioGroupID("Collision_Material_Box");
            public static AudioGroupID Collision_Material_Can = new AudioGroupID("Collision_Material_Can");
            public static AudioGroupID Collision_Material_Concrete = new AudioGroupID("Collision_Material_Concrete");
            public static AudioGroupID Collision_Material_Container = new AudioGroupID("Collision_Material_Container");
            public static AudioGroupID Collision_Material_Shelving = new AudioGroupID("Collision_Material_Shelving");
        }

        /// <summary>
        /// Repeats the Switch names entry for entry but as new instances, so an AuxBus value never
        /// equals a Switch value under ==.
        /// </summary>
        public static class AuxBus
        {

            public static AudioGroupID Rodadura_Rodadura_Asfalto = new AudioGroupID("Rodadura_Rodadura_Asfalto");
            public static AudioGroupID Rodadura_Rodadura_Hierba = new AudioGroupID("Rodadura_Rodadura_Hierba");
            public static AudioGroupID Rodadura_Rodadura_Tierra = new AudioGroupID("Rodadura_Rodadura_Tierra");
            public static AudioGroupID Skid_Skid_Agua = new AudioGroupID("Skid_Skid_Agua");
            public static AudioGroupID Skid_Skid_Asfalto = new AudioGroupID("Skid_Skid_Asfalto");
            public static AudioGroupID Skid_Skid_Hierba = new AudioGroupID("Skid_Skid_Hierba");
            public static AudioGroupID Skid_Skid_Tierra = new AudioGroupID("Skid_Skid_Tierra");
            public static AudioGroupID Weather_Hail_Hgh = new AudioGroupID("Weather_Hail_Hgh");
            public static AudioGroupID Weather_Hail_Low = new AudioGroupID("Weather_Hail_Low");
            public static AudioGroupID Weather_Hail_Mid = new AudioGroupID("Weather_Hail_Mid");
            public static AudioGroupID Weather_Rain_High = new AudioGroupID("Weather_Rain_High");
            public static AudioGroupID Weather_Rain_Low = new AudioGroupID("Weather_Rain_Low");
            public static AudioGroupID Weather_Rain_Mid = new AudioGroupID("Weather_Rain_Mid");
            public static AudioGroupID Weather_Snow_High = new AudioGroupID("Weather_Snow_High");
            public static AudioGroupID Weather_Snow_Low = new AudioGroupID("Weather_Snow_Low");
            public static AudioGroupID Weather_Snow_Mid = new AudioGroupID("Weather_Snow_Mid");
            public static AudioGroupID None_ = new AudioGroupID("None_");
            public static AudioGroupID Collisions_Materials_Concrete = new AudioGroupID("Collisions_Materials_Concrete");
            public static AudioGroupID Collisions_Materials_Metal = new AudioGroupID("Collisions_Materials_Metal");
            public static AudioGroupID Collisions_Materials_Wood = new AudioGroupID("Collisions_Materials_Wood");
            public static AudioGroupID Skid_Off_Skid_Off_Dry = new AudioGroupID("Skid_Off_Skid_Off_Dry");
            public static AudioGroupID Skid_Off_Skid_Off_Earth = new AudioGroupID("Skid_Off_Skid_Off_Earth");
            public static AudioGroupID Skid_Off_Skid_Off_Wet = new AudioGroupID("Skid_Off_Skid_Off_Wet");
            public static AudioGroupID Skid_Surface_Skid_Dry = new AudioGroupID("Skid_Surface_Skid_Dry");
            public static AudioGroupID Skid_Surface_Skid_Earth = new AudioGroupID("Skid_Surface_Skid_Earth");
            public static AudioGroupID Skid_Surface_Skid_Frozen = new AudioGroupID("Skid_Surface_Skid_Frozen");
            public static AudioGroupID Skid_Surface_Skid_Wet = new AudioGroupID("Skid_Surface_Skid_Wet");
            public static AudioGroupID Weather_Hail_High = new AudioGroupID("Weather_Hail_High");
            public static AudioGroupID Collision_Material_Box = new AudioGroupID("Collision_Material_Box");
            public static AudioGroupID Collision_Material_Can = new AudioGroupID("Collision_Material_Can");
            public static AudioGroupID Collision_Material_Concrete = new AudioGroupID("Collision_Material_Concrete"); 
            public static AudioGroupID Collision_Material_Container = new AudioGroupID("Collision_Material_Container");
            public static AudioGroupID Collision_Material_Shelving = new AudioGroupID("Collision_Material_Shelving");
        }

        /// <summary>
        /// Game parameter names for SetValue. The AudioID overloads send variable.Id, which is 0
        /// for these entries, while the string overloads send the name itself, e.g.
        /// SetValue(Rpm.Name, v).
        /// </summary>
        public static class Parameters
        {

            public static AudioID Rpm = new AudioID("Rpm");
            public static AudioID Ss_Air_Fear = new AudioID("Ss_Air_Fear");
            public static AudioID Ss_Air_Freefall = new AudioID("Ss_Air_Freefall");
            public static AudioID Ss_Air_Fury = new AudioID("Ss_Air_Fury");
            public static AudioID Ss_Air_Month = new AudioID("Ss_Air_Month");
            public static AudioID Ss_Air_Presence = new AudioID("Ss_Air_Presence");
            public static AudioID Ss_Air_Rpm = new AudioID("Ss_Air_Rpm");
            public static AudioID Ss_Air_Size = new AudioID("Ss_Air_Size");
            public static AudioID Ss_Air_Storm = new AudioID("Ss_Air_Storm");
            public static AudioID Ss_Air_Timeofday = new AudioID("Ss_Air_Timeofday");
            public static AudioID Ss_Air_Turbulence = new AudioID("Ss_Air_Turbulence");
            public static AudioID Tilt = new AudioID("Tilt");
            public static AudioID Velocidad = new AudioID("Velocidad");
            public static AudioID Velocity = new AudioID("Velocity");
            public static AudioID None = new AudioID("None");
        }

        /// <summary>
        /// Targets for GlobalAudioService.SetAuxiliarySend, which reads only Id and ignores Group
        /// and Name.
        /// </summary>
        public static class AuxiliarySends
        {

            /// <summary>
            /// Built from numeric ids rather than names; the literal exceeds int.MaxValue, so the
            /// (uint, int) constructor is chosen, with Group 0.
            /// </summary>
            public static AudioGroupID Reverb_Container = new AudioGroupID(3003745965, 0);
            public static AudioGroupID Reverb_Room = new AudioGroupID(3258416929, 0);
            /// <summary>
            /// Name-only, so its Id is 0; passing it to SetAuxiliarySend adds a send entry with id
            /// 0.
            /// </summary>
            public static AudioGroupID None = new AudioGroupID("None");
        }

    }
}
