/*
 * Holds one set of linear distance-fog settings, copies and interpolates them, and pushes them to
 * shader globals through RenderGlobalParameter. UpdateShaderParameter also stores the last fog
 * state in static fields that any caller can read, so the most recent call from any instance wins.
 */
using UnityEngine;

using RenderGP = Elvezo.RenderGlobalParameter;

namespace Elvezo
{
    [System.Serializable]
    public class FogParameter
    {
        public string name = string.Empty;
        /// <summary>
        /// Multiplies color.a both in the on/off test and in the fog factor; when flag times alpha
        /// is zero or below, fog is turned off entirely.
        /// </summary>
        public float flag = 1.0f;
        public Color color = Color.white;
        public float start = 23.0f;
        public float end = 40.0f;

        public FogParameter() { }
        public FogParameter( FogParameter src )
        {
            name = src.name;
            flag = src.flag;
            color = new Color( src.color.r, src.color.g, src.color.b , src.color.a );
            start = src.start;
            end = src.end;
        }

        /// <summary>
        /// Shared by every instance and set by whichever instance last ran UpdateShaderParameter.
        /// When fog is turned off only cameraFlag changes; cameraColor and cameraEnd keep their
        /// last enabled values.
        /// </summary>
        private static bool cameraFlag = false;
        private static Color cameraColor = Color.clear;
        private static float cameraEnd = 40.0f;
        public static bool   CameraFlag { get { return cameraFlag; } }
        public static Color  CameraColor { get { return cameraColor; } }
        public static float  CameraEnd { get { return cameraEnd; } }

        /// <summary>
        /// Packs the linear ramp (distance - start) / (end - start), scaled by alpha and flag, as
        /// x·distance + y. Example: start 23, end 40, alpha and flag 1 give x = 1/17 ≈ 0.059 and y
        /// = -23/17 ≈ -1.35, so distance 23 yields 0 and distance 40 yields 1.
        /// </summary>
        Vector4 GetFogParameter()
        {
            return new Vector4(
                    1.0f / ( end - start ) * color.a * flag,
                    -start / ( end - start ) * color.a * flag,
                    0.0f,
                    0.0f
                );
        }

        public void UpdateShaderParameter()
        {
            if ( flag * color.a <= 0.0f ) {
                Shader.DisableKeyword( "ELVEZO_SHADER_ENABLE_GLOBAL_FOG" );
                RenderGP.SetParameterColor( RenderGP.ID._gFogColor, Color.clear );
                cameraFlag = false;
                return;
            }

            Shader.EnableKeyword( "ELVEZO_SHADER_ENABLE_GLOBAL_FOG" );
            cameraFlag = true;

            RenderGP.SetParameterVector4( RenderGP.ID._gFogParameter , GetFogParameter() );
            cameraEnd = end;
            RenderGP.SetParameterColor( RenderGP.ID._gFogColor , color );
            cameraColor = color;
        }

        /// <summary>
        /// Writes into dst field by field, and each field of src0 is read before the same field of
        /// dst is written, so dst may be src0 itself; name is left untouched.
        /// </summary>
        public static void Lerp( ref FogParameter dst , FogParameter src0 , FogParameter src1 , float rate )
        {
            dst.flag = Mathf.Lerp( src0.flag , src1.flag , rate );
            dst.color.r = Mathf.Lerp( src0.color.r , src1.color.r , rate );
            dst.color.g = Mathf.Lerp( src0.color.g , src1.color.g , rate );
            dst.color.b = Mathf.Lerp( src0.color.b , src1.color.b , rate );
            dst.color.a = Mathf.Lerp( src0.color.a , src1.color.a , rate );
            dst.start = Mathf.Lerp( src0.start , src1.start , rate );
            dst.end = Mathf.Lerp( src0.end , src1.end , rate );
        }
    }
}
