/*
 * Library of easing curves that map a progress value p, normally 0..1, to an eased fraction.
 * Interpolate applies a curve between two floats. The two Get overloads turn this file's Ease enum
 * or DOTween's Ease enum into one of these functions, falling back to Linear. Most curves return 0
 * at p 0 and 1 at p 1; the Back curves and the Elastic curves swing outside 0..1 in between.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

namespace LorvaTor
{
    public class Easing
    {
        public enum Ease
        {
            Linear,
            QuadIn,
            QuadOut,
            QuadInOut,
            CubicIn,
            CubicOut,
            CubicInOut,
            QuartIn,
            QuartOut,
            QuartInOut,
            QuintIn,
            QuintOut,
            QuintInOut,
            SineIn,
            SineOut,
            SineInOut,
            CircIn,
            CircOut,
            CircInOut,
            ExpoIn,
            ExpoOut,
            ExpoInOut,
            ElasticIn,
            ElasticOut,
            ElasticInOut,
            BackIn,
            BackOut,
            BackInOut,
            BounceIn,
            BounceOut,
            BounceInOut
        }

        /// <summary>
        /// Any function taking and returning a float fits here, so a custom curve can be passed
        /// wherever a built-in one is.
        /// </summary>
        public delegate float Method(float p);

        private const float PI = Mathf.PI;
        private const float HALFPI = Mathf.PI/2;

        /// <summary>
        /// Scales the eased fraction by the span: start 10, end 20 with QuadIn at 0.5 gives 10 + 10
        /// × 0.25 = 12.5.
        /// </summary>
        public static float Interpolate(float start, float end, float progress, Method easing)
        {
            return start + (end - start)*easing(progress);
        }


        public static float Linear(float p)
        {
            return p;
        }

        public static float QuadIn(float p)
        {
            return p*p;
        }

        public static float QuadOut(float p)
        {
            // Equal to 2p − p², so at 0.5 it gives 0.75.
            return -(p*(p - 2));
        }

        /// <summary>
        /// Each half is scaled so the two meet at p 0.5: 2 × 0.25 = 0.5, and −0.5 + 2 − 1 = 0.5.
        /// </summary>
        public static float QuadInOut(float p)
        {
            if (p < 0.5f)
            {
                return 2*p*p;
            }
            return -2*p*p + 4*p - 1;
        }

        public static float CubicIn(float p)
        {
            return p*p*p;
        }

        public static float CubicOut(float p)
        {
            // Shifting to f = p − 1 runs the cubic from −1 to 0, so f³ + 1 climbs from 0 to 1; at
            // 0.5 it gives 0.875.
            float f = p - 1;
            return f*f*f + 1;
        }

        public static float CubicInOut(float p)
        {
            if (p < 0.5f)
            {
                return 4*p*p*p;
            }
            // Here f runs from −1 to 0, so at p 0.5 the result is 0.5 × (−1) + 1 = 0.5, matching
            // the first half.
            float f = ((2*p) - 2);
            return 0.5f*f*f*f + 1;
        }

        public static float QuartIn(float p)
        {
            return p*p*p*p;
        }

        public static float QuartOut(float p)
        {
            float f = (p - 1);
            // Since 1 − p equals −f, this is 1 − (p − 1)⁴; at 0.5 it gives 0.9375.
            return f*f*f*(1 - p) + 1;
        }

        public static float QuartInOut(float p)
        {
            if (p < 0.5f)
            {
                return 8*p*p*p*p;
            }
            float f = (p - 1);
            // At p 0.5: −8 × 0.0625 + 1 = 0.5, matching 8 × 0.5⁴ from the first half.
            return -8*f*f*f*f + 1;
        }

        public static float QuintIn(float p)
        {
            return p*p*p*p*p;
        }

        public static float QuintOut(float p)
        {
            float f = (p - 1);
            return f*f*f*f*f + 1;
        }

        public static float QuintInOut(float p)
        {
            if (p < 0.5f)
            {
                // At p 0.5 this gives 16 × 0.03125 = 0.5, where the second half also starts.
                return 16*p*p*p*p*p;
            }
            float f = ((2*p) - 2);
            return 0.5f*f*f*f*f*f + 1;
        }

        public static float SineIn(float p)
        {
            // The sine's argument runs from −π/2 to 0, so the result rises from 0 to 1, slowly at
            // first.
            return Mathf.Sin((p - 1)*HALFPI) + 1;
        }

        public static float SineOut(float p)
        {
            return Mathf.Sin(p*HALFPI);
        }

        public static float SineInOut(float p)
        {
            // Half a cosine period: 0 at p 0, 0.5 at p 0.5, 1 at p 1.
            return 0.5f*(1 - Mathf.Cos(p*PI));
        }

        public static float CircIn(float p)
        {
            // A quarter circle; above 1 the root's argument turns negative and Mathf.Sqrt gives
            // NaN.
            return 1 - Mathf.Sqrt(1 - (p*p));
        }

        public static float CircOut(float p)
        {
            // Equal to √(1 − (1 − p)²), the mirror image of CircIn.
            return Mathf.Sqrt((2 - p)*p);
        }

        public static float CircInOut(float p)
        {
            if (p < 0.5f)
            {
                return 0.5f*(1 - Mathf.Sqrt(1 - 4*(p*p)));
            }
            // At p 0.5 the product under the root is 0, giving 0.5; at p 1 it is 1, giving 1.
            return 0.5f*(Mathf.Sqrt(-((2*p) - 3)*((2*p) - 1)) + 1);
        }

        public static float ExpoIn(float p)
        {
            // 2^(10(p − 1)) is about 0.001 at p 0, not 0, so p 0 is returned exactly to make the
            // curve start at 0.
            return (p == 0.0) ? p : Mathf.Pow(2, 10*(p - 1));
        }

        public static float ExpoOut(float p)
        {
            // In the same way, p 1 is returned exactly, because 1 − 2^−10 falls just short of 1.
            return (p == 1.0) ? p : 1 - Mathf.Pow(2, -10*p);
        }

        public static float ExpoInOut(float p)
        {
            // Both ends are returned exactly for the same reason; in between, each half gives 0.5
            // at p 0.5.
            if (p == 0.0 || p == 1.0) return p;

            if (p < 0.5f)
            {
                return 0.5f*Mathf.Pow(2, (20*p) - 10);
            }
            return -0.5f*Mathf.Pow(2, (-20*p) + 10) + 1;
        }

        public static float ElasticIn(float p)
        {
            // A sine with 13 quarter-turns over the range, damped by 2^(10(p − 1)); at p 1,
            // sin(13π/2) is 1, so the result ends at 1.
            return Mathf.Sin(13*HALFPI*p)*Mathf.Pow(2, 10*(p - 1));
        }

        public static float ElasticOut(float p)
        {
            // At p 0, sin(−13π/2) is −1, so the result is 0; the oscillation dies out toward 1.
            return Mathf.Sin(-13*HALFPI*(p + 1))*Mathf.Pow(2, -10*p) + 1;
        }

        public static float ElasticInOut(float p)
        {
            if (p < 0.5f)
            {
                return 0.5f*Mathf.Sin(13*HALFPI*(2*p))*Mathf.Pow(2, 10*((2*p) - 1));
            }
            // At p 1 the sine term is sin(−13π) = 0, so the result is 0.5 × 2 = 1.
            return 0.5f*(Mathf.Sin(-13*HALFPI*((2*p - 1) + 1))*Mathf.Pow(2, -10*(2*p - 1)) + 2);
        }

        public static float BackIn(float p)
        {
            // Subtracting p·sin(pπ) pulls the curve below 0 before it rises: at p 0.5 it gives
            // 0.125 − 0.5 = −0.375.
            return p*p*p - p*Mathf.Sin(p*PI);
        }

        public static float BackOut(float p)
        {
            float f = (1 - p);
            // Mirrors BackIn as 1 − BackIn(1 − p), overshooting above 1: at p 0.5 it gives 1.375.
            return 1 - (f*f*f - f*Mathf.Sin(f*PI));
        }

        public static float BackInOut(float p)
        {
            if (p < 0.5f)
            {
                float f = 2*p;
                return 0.5f*(f*f*f - f*Mathf.Sin(f*PI));
            }
            // f2 = 2 − 2p runs from 1 down to 0 over the second half, so the value climbs from 0.5
            // at p 0.5 to 1 at p 1.
            float f2 = (1 - (2*p - 1));
            return 0.5f*(1 - (f2*f2*f2 - f2*Mathf.Sin(f2*PI))) + 0.5f;
        }

        public static float BounceIn(float p)
        {
            // Mirrors BounceOut so the bounces happen at the start.
            return 1 - BounceOut(1 - p);
        }

        /// <summary>
        /// Four parabolic arcs split at 4/11, 8/11 and 0.9, each touching 1 at its ends; for
        /// example, the first arc gives 121 × (16/121) / 16 = 1 at p 4/11, the second also gives
        /// 1.2 − 3.6 + 3.4 = 1 there, and the last gives 1 at p 1.
        /// </summary>
        public static float BounceOut(float p)
        {
            if (p < 4/11.0f)
            {
                return (121*p*p)/16.0f;
            }
            if (p < 8/11.0f)
            {
                return (363/40.0f*p*p) - (99/10.0f*p) + 17/5.0f;
            }
            if (p < 9/10.0f)
            {
                return (4356/361.0f*p*p) - (35442/1805.0f*p) + 16061/1805.0f;
            }
            return (54/5.0f*p*p) - (513/25.0f*p) + 268/25.0f;
        }

        public static float BounceInOut(float p)
        {
            // Each half squeezes a full bounce into half the range and half the height.
            if (p < 0.5f)
            {
                return 0.5f*BounceIn(p*2);
            }
            return 0.5f*BounceOut(p*2 - 1) + 0.5f;
        }

        /// <summary>
        /// Linear and any value not listed fall through to the default branch.
        /// </summary>
        public static Method Get(Ease easing)
        {
            switch (easing)
            {
                default:
                    return Linear;
                case Ease.QuadOut:
                    return QuadOut;
                case Ease.QuadIn:
                    return QuadIn;
                case Ease.QuadInOut:
                    return QuadInOut;
                case Ease.CubicIn:
                    return CubicIn;
                case Ease.CubicOut:
                    return CubicOut;
                case Ease.CubicInOut:
                    return CubicInOut;
                case Ease.QuartIn:
                    return QuartIn;
                case Ease.QuartOut:
                    return QuartOut;
                case Ease.QuartInOut:
                    return QuartInOut;
                case Ease.QuintIn:
                    return QuintIn;
                case Ease.QuintOut:
                    return QuintOut;
                case Ease.QuintInOut:
                    return QuintInOut;
                case Ease.SineIn:
                    return SineIn;
                case Ease.SineOut:
                    return SineOut;
                case Ease.SineInOut:
                    return SineInOut;
                case Ease.CircIn:
                    return CircIn;
                case Ease.CircOut:
                    return CircOut;
                case Ease.CircInOut:
                    return CircInOut;
                case Ease.ExpoIn:
                    return ExpoIn;
                case Ease.ExpoOut:
                    return ExpoOut;
                case Ease.ExpoInOut:
                    return ExpoInOut;
                case Ease.ElasticIn:
                    return ElasticIn;
                case Ease.ElasticOut:
                    return ElasticOut;
                case Ease.ElasticInOut:
                    return ElasticInOut;
                case Ease.BackIn:
                    return BackIn;
                case Ease.BackOut:
                    return BackOut;
                case Ease.BackInOut:
                    return BackInOut;
                case Ease.BounceIn:
                    return BounceIn;
                case Ease.BounceOut:
                    return BounceOut;
                case Ease.BounceInOut:
                    return BounceInOut;
            }
        }

        /// <summary>
        /// Maps DOTween's ease names to the matching curves here; any DOTween ease not listed falls
        /// back to Linear.
        /// </summary>
        public static Method Get(DG.Tweening.Ease ease)
        {
            switch (ease)
            {
                default:
                    return Linear;
                case DG.Tweening.Ease.InOutQuad:
                    return QuadInOut;
                case DG.Tweening.Ease.OutQuad:
                    return QuadOut;
                case DG.Tweening.Ease.InQuad:
                    return QuadIn;

                case DG.Tweening.Ease.InOutCubic:
                    return CubicInOut;
                case DG.Tweening.Ease.OutCubic:
                    return CubicOut;
                case DG.Tweening.Ease.InCubic:
                    return CubicIn;

                case DG.Tweening.Ease.InOutQuart:
                    return QuartInOut;
                case DG.Tweening.Ease.OutQuart:
                    return QuartOut;
                case DG.Tweening.Ease.InQuart:
                    return QuartIn;

                case DG.Tweening.Ease.InOutQuint:
                    return QuintInOut;
                case DG.Tweening.Ease.OutQuint:
                    return QuintOut;
                case DG.Tweening.Ease.InQuint:
                    return QuintIn;

                case DG.Tweening.Ease.InOutSine:
                    return SineInOut;
                case DG.Tweening.Ease.OutSine:
                    return SineOut;
                case DG.Tweening.Ease.InSine:
                    return SineIn;

                case DG.Tweening.Ease.InOutCirc:
                    return CircInOut;
                case DG.Tweening.Ease.OutCirc:
                    return CircOut;
                case DG.Tweening.Ease.InCirc:
                    return CircIn;

                case DG.Tweening.Ease.InOutExpo:
                    return ExpoInOut;
                case DG.Tweening.Ease.OutExpo:
                    return ExpoOut;
                case DG.Tweening.Ease.InExpo:
                    return ExpoIn;

                case DG.Tweening.Ease.InOutElastic:
                    return ElasticInOut;
                case DG.Tweening.Ease.OutElastic:
                    return ElasticOut;
                case DG.Tweening.Ease.InElastic:
                    return ElasticIn;

                case DG.Tweening.Ease.InOutBack:
                    return BackInOut;
                case DG.Tweening.Ease.OutBack:
                    return BackOut;
                case DG.Tweening.Ease.InBack:
                    return BackIn;

                case DG.Tweening.Ease.InOutBounce:
                    return BounceInOut;
                case DG.Tweening.Ease.OutBounce:
                    return BounceOut;
                case DG.Tweening.Ease.InBounce:
                    return BounceIn;
            }
        }
    }
}
