/*
 * Holds one enemy's params on an object, also in edit mode, and builds its animation folder path
 * from type and id.
 */
using Assets.Scripts.Common;
using Assets.Scripts.Data;
using UnityEngine;

namespace Assets.Scripts.Behaviour
{
    [ExecuteInEditMode]
    public class EnemyParamsContainer : Script
    {
        public EnemyParams EnemyParams;

        public string ResolvePath()
        {
            return $"Animation/Units/{EnemyParams.Type}/{EnemyParams.Id}/";
        }
    }
}
