/*
 * Pairs a Texture2D with an index, a delay and a position.
 */
using UnityEngine;

namespace Assets.Scripts.Data
{
    public class MapleTexture
    {
        public int Index;

        public Texture2D Texture;

        public float Delay;

        public Vector2 Position;
    }
}
