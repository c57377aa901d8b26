/*
 * Serializable dialog settings: an id, a background texture, character containers with 2D
 * positions, and a PreBoss flag.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Behaviour;
using UnityEngine;

namespace Assets.Scripts.Data
{
    [Serializable]
    public class DialogParams
    {
        public string Id;

        public Texture Background;

        public List<EnemyParamsContainer> Characters;

        public List<Vector2> CharacterPositions;

        public bool PreBoss;
    }
}
