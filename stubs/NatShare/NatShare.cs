// Stand-in for NatShare: there is no share sheet, so sharing an image is one log line.
using UnityEngine;

namespace NatShareU
{
    public static class NatShare
    {
        public static bool ShareImage(Texture2D image, string message = "")
        {
            if (image == null)
                return false;

            Debug.Log("[NatShare] shared an image: " + message);
            return true;
        }
    }
}
