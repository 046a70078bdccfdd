/*
 * Loads two shared UI materials from Resources on first use and switches Image or RawImage
 * components between them for a normal or gray look.
 */
namespace BraroZa
{
    using UnityEngine;
    using UnityEngine.UI;

    public class MaterialManager
    {
        public static Material normalMat
        {
            get
            {
                // Cached after the first load; if the asset is missing or is not a Material, the
                // cast gives null and the load is retried on the next access.
                if (_normalMat == null)
                {
                    _normalMat = Resources.Load("Materials/normal") as Material;
                }

                return _normalMat;
            }
        }

        private static Material _normalMat;

        public static Material grayMat
        {
            get
            {
                if (_grayMat == null)
                {
                    _grayMat = Resources.Load("Materials/gray") as Material;
                }

                return _grayMat;
            }
        }

        private static Material _grayMat;

        public static void SetNormalMat(Image img)
        {
            // Every image gets the same shared instance, so changing its properties affects them
            // all.
            img.material = normalMat;
        }

        public static void SetNormalMat(RawImage img)
        {
            img.material = normalMat;
        }

        public static void SetGrayMat(Image img)
        {
            img.material = grayMat;
        }

        public static void SetGrayMat(RawImage img)
        {
            img.material = grayMat;
        }
    }
}
