/*
 * Describes per-area render settings: temperature, particle depth-of-field length, snow emission
 * rate, post colour correction and fog. Each group carries a Mode that says whether it supplies a
 * value. MergeOverWrite and MergeUpdate combine instances, and Blend moves this instance one step
 * toward another. UpdateParameter pushes the current values to RenderGlobalParameter, SnowManager
 * and ColorCorrectionManager, mixing the fog with FogManager's current parameter when a blend is
 * active.
 */
using UnityEngine;

using RenderGP = Elvezo.RenderGlobalParameter;

namespace Elvezo
{
    public class RenderAreaParameter : MonoBehaviour
    {
        /// <summary>
        /// Write means the group's values apply, Default means they are treated as the group's
        /// default value, and Ignore means the group contributes nothing to merges or blends.
        /// </summary>
        public enum Mode : int
        {
            Default,
            Write,
            Ignore
        }

        [Range( 0.0f , 1.0f )]
        public float BlendSpeed = 0.0f;

        public Mode TemperatureMode = Mode.Ignore;
        public float Temperature = 0.0f;

        public Mode ParticleDofLengthMode = Mode.Ignore;
        public float ParticleDofLength = 0.0f;

        public Mode SnowEmissionRateMode = Mode.Ignore;
        public float SnowEmissionRate = 1.0f;

        public Mode PostCcMode = Mode.Ignore;
        public float PostCcGammaR = 1.0f;
        public float PostCcGammaG = 1.0f;
        public float PostCcGammaB = 1.0f;
        [Range( -100 , 100 )]
        public float PostCcContrast = 0.0f;
        [Range( -150 , 150 )]
        public float PostCcBrightness = 0.0f;
        public Color PostCcBlendColor = Color.clear;

        public Mode FogMode = Mode.Ignore;
        public FogParameter fogParameter = new FogParameter();

        public void SetAllMode( Mode mode )
        {
            TemperatureMode = ParticleDofLengthMode = SnowEmissionRateMode = PostCcMode = FogMode = mode;
        }

        /// <summary>
        /// BlendSpeed -1 marks the speed unset for MergeUpdate, and every mode becomes Ignore so
        /// every group can be filled.
        /// </summary>
        public void ClearParameter()
        {
            BlendSpeed = -1.0f;
            SetAllMode( Mode.Ignore );
        }

        /// <summary>
        /// Later calls win: each group whose source mode is not Ignore replaces this one, and
        /// BlendSpeed is always copied. Fog is copied into a new FogParameter, not shared.
        /// </summary>
        public void MergeOverWrite( RenderAreaParameter src )
        {
            BlendSpeed = src.BlendSpeed;
            if ( src.TemperatureMode != Mode.Ignore ) {
                TemperatureMode = src.TemperatureMode;
                Temperature = src.Temperature;
            }
            if ( src.ParticleDofLengthMode != Mode.Ignore ) {
                ParticleDofLengthMode = src.ParticleDofLengthMode;
                ParticleDofLength = src.ParticleDofLength;
            }
            if ( src.SnowEmissionRateMode != Mode.Ignore ) {
                SnowEmissionRateMode = src.SnowEmissionRateMode;
                SnowEmissionRate = src.SnowEmissionRate;
            }
            if ( src.PostCcMode != Mode.Ignore ) {
                PostCcMode = src.PostCcMode;
                PostCcGammaR = src.PostCcGammaR;
                PostCcGammaG = src.PostCcGammaG;
                PostCcGammaB = src.PostCcGammaB;
                PostCcContrast = src.PostCcContrast;
                PostCcBrightness = src.PostCcBrightness;
                PostCcBlendColor = src.PostCcBlendColor;
            }
            if ( src.FogMode != Mode.Ignore ) {
                FogMode = src.FogMode;
                fogParameter = new FogParameter( src.fogParameter );
            }
        }

        /// <summary>
        /// Earlier calls win: only groups still in Ignore here are filled, and BlendSpeed only
        /// while it is negative, as ClearParameter leaves it.
        /// </summary>
        public void MergeUpdate( RenderAreaParameter src )
        {
            if ( BlendSpeed < 0.0f ) { BlendSpeed = src.BlendSpeed; }
            if ( TemperatureMode == Mode.Ignore ) {
                TemperatureMode = src.TemperatureMode;
                Temperature = src.Temperature;
            }
            if ( ParticleDofLengthMode == Mode.Ignore ) {
                ParticleDofLengthMode = src.ParticleDofLengthMode;
                ParticleDofLength = src.ParticleDofLength;
            }
            if ( SnowEmissionRateMode == Mode.Ignore ) {
                SnowEmissionRateMode = src.SnowEmissionRateMode;
                SnowEmissionRate = src.SnowEmissionRate;
            }
            if ( PostCcMode == Mode.Ignore ) {
                PostCcMode = src.PostCcMode;
                PostCcGammaR = src.PostCcGammaR;
                PostCcGammaG = src.PostCcGammaG;
                PostCcGammaB = src.PostCcGammaB;
                PostCcContrast = src.PostCcContrast;
                PostCcBrightness = src.PostCcBrightness;
                PostCcBlendColor = src.PostCcBlendColor;
            }
            if ( FogMode == Mode.Ignore ) {
                FogMode = src.FogMode;
                fogParameter = new FogParameter( src.fogParameter );
            }
        }

        /// <summary>
        /// Any side not in Write is first replaced by param_def. Unless the source is Ignore, the
        /// result is param_dst·rateA + param_src·rateB. It stays Write while farther than
        /// param_threshold from the default; otherwise it snaps to the default and returns Default.
        /// Example: Temperature 10 in Write, source in Default, BlendSpeed 0.1 gives 10·0.9 + 0·0.1
        /// = 9, still Write; repeated calls reach 0 in Default once within 0.01. With an Ignore
        /// source, a Write value is kept and any other becomes the default.
        /// </summary>
        static Mode BlendParameterFloat( ref float param_dst , float param_src , float param_def , float param_threshold ,
                                          Mode mode_dst , Mode mode_src , float rateA , float rateB )
        {
            if ( mode_dst != Mode.Write ) { param_dst = param_def; }
            if ( mode_src != Mode.Write ) { param_src = param_def; }
            if ( mode_src != Mode.Ignore ) { param_dst = param_dst * rateA + param_src * rateB; }
            if ( Mathf.Abs( param_dst - param_def ) > param_threshold ) { return Mode.Write; }
            param_dst = param_def;
            return Mode.Default;
        }

        public void Blend( RenderAreaParameter src )
        {
            // BlendSpeed 0 leaves the values unchanged, and 1 jumps to the source in a single
            // call.
            float rateA = 1.0f - src.BlendSpeed;
            float rateB = src.BlendSpeed;

            TemperatureMode             = BlendParameterFloat( ref Temperature , src.Temperature , 0.0f , 0.01f , TemperatureMode , src.TemperatureMode , rateA , rateB );
            ParticleDofLengthMode       = BlendParameterFloat( ref ParticleDofLength , src.ParticleDofLength , 0.0f , 0.01f , ParticleDofLengthMode , src.ParticleDofLengthMode , rateA , rateB );
            SnowEmissionRateMode        = BlendParameterFloat( ref SnowEmissionRate , src.SnowEmissionRate , 1.0f , 0.001f , SnowEmissionRateMode , src.SnowEmissionRateMode , rateA , rateB );
            // All nine channels read PostCcMode as it was before this call, because it is
            // reassigned only after them. The group returns to Default only when every channel is
            // within its threshold of the default; the colour channels use half of an 8-bit step.
            bool postCcDefFlag = true;
            if ( BlendParameterFloat( ref PostCcGammaR , src.PostCcGammaR , 1.0f , 0.001f , PostCcMode , src.PostCcMode , rateA , rateB ) != Mode.Default ) postCcDefFlag = false;
            if ( BlendParameterFloat( ref PostCcGammaG , src.PostCcGammaG , 1.0f , 0.001f , PostCcMode , src.PostCcMode , rateA , rateB ) != Mode.Default ) postCcDefFlag = false;
            if ( BlendParameterFloat( ref PostCcGammaB , src.PostCcGammaB , 1.0f , 0.001f , PostCcMode , src.PostCcMode , rateA , rateB ) != Mode.Default ) postCcDefFlag = false;
            if ( BlendParameterFloat( ref PostCcContrast , src.PostCcContrast , 0.0f , 0.5f , PostCcMode , src.PostCcMode , rateA , rateB ) != Mode.Default ) postCcDefFlag = false;
            if ( BlendParameterFloat( ref PostCcBrightness , src.PostCcBrightness , 0.0f , 0.5f , PostCcMode , src.PostCcMode , rateA , rateB ) != Mode.Default ) postCcDefFlag = false;
            if ( BlendParameterFloat( ref PostCcBlendColor.r , src.PostCcBlendColor.r , 0.0f , 0.5f / 255.0f , PostCcMode , src.PostCcMode , rateA , rateB ) != Mode.Default ) postCcDefFlag = false;
            if ( BlendParameterFloat( ref PostCcBlendColor.g , src.PostCcBlendColor.g , 0.0f , 0.5f / 255.0f , PostCcMode , src.PostCcMode , rateA , rateB ) != Mode.Default ) postCcDefFlag = false;
            if ( BlendParameterFloat( ref PostCcBlendColor.b , src.PostCcBlendColor.b , 0.0f , 0.5f / 255.0f , PostCcMode , src.PostCcMode , rateA , rateB ) != Mode.Default ) postCcDefFlag = false;
            if ( BlendParameterFloat( ref PostCcBlendColor.a , src.PostCcBlendColor.a , 0.0f , 0.5f / 255.0f , PostCcMode , src.PostCcMode , rateA , rateB ) != Mode.Default ) postCcDefFlag = false;
            if ( postCcDefFlag ) { PostCcMode = Mode.Default; } else { PostCcMode = Mode.Write; };

            // A Default fog source moves toward a new FogParameter, whose defaults have flag 1 and
            // a white colour, so fog stays on. Whatever the source, the fog mode ends as Write.
            if ( src.FogMode == Mode.Write ) {
                FogParameter.Lerp( ref fogParameter , fogParameter , src.fogParameter , rateB );
            } else if ( src.FogMode == Mode.Ignore ) {
                // no process.
            } else {
                FogParameter.Lerp( ref fogParameter , fogParameter , new FogParameter() , rateB );
            }
            FogMode = Mode.Write;
        }

        /// <summary>
        /// Reused on each call: UpdateParameter rewrites their values and registers them again in
        /// area-filter slots 0 to 2.
        /// </summary>
        ColorCorrectionContrast ccContrast = new ColorCorrectionContrast();
        ColorCorrectionBrightness ccBrightness = new ColorCorrectionBrightness();
        ColorCorrectionBlend ccBlend = new ColorCorrectionBlend();

        public void UpdateParameter()
        {
            SnowManager.AreaEmissionRate = SnowEmissionRate;
            RenderGP.SetParameterFloat( RenderGP.ID._gParticleDofLength , ParticleDofLength );
            RenderGP.SetParameterVector4( RenderGP.ID._gPostCcGamma , new Vector4( PostCcGammaR , PostCcGammaG , PostCcGammaB , 1.0f ) );
            ccContrast.Value = PostCcContrast;
            ccBrightness.Value = PostCcBrightness;
            ccBlend.SrcColor = PostCcBlendColor;
            ColorCorrectionManager.SetAreaFilter( 0 , ccContrast );
            ColorCorrectionManager.SetAreaFilter( 1 , ccBrightness );
            ColorCorrectionManager.SetAreaFilter( 2 , ccBlend );
            // ColorMatrix is read only after Update has processed the filters set above.
            ColorCorrectionManager.Update();
            RenderGP.SetParameterMatrix( RenderGP.ID._gPostCcMatrix , ColorCorrectionManager.ColorMatrix );

            // Unity's built-in fog is switched off; fog comes from the keyword and globals that
            // FogParameter sets.
            RenderSettings.fog = false;
            // With a FogManager blend active, the mix goes into a temporary so fogParameter itself
            // is not changed; BlendRate 1 uses FogManager's parameter outright.
            if ( FogManager.CurrentParameter == null || FogManager.BlendRate <= 0.0f ) {
                fogParameter.UpdateShaderParameter();
            } else {
                FogParameter fog = new FogParameter();
                FogParameter.Lerp( ref fog , fogParameter , FogManager.CurrentParameter , FogManager.BlendRate );
                fog.UpdateShaderParameter();
            }
        }
    }
}
