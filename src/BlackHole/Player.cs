/*
 * The stick-steered hole: after the base update, while the game runs and the hole lives, it moves
 * on the ground plane by the Horizontal and Vertical axes scaled by MoveSpeed and frame time, and
 * dispatches Game_HoleUp on each level-up and Game_IsDead, with the killer, when killed.
 */
using KEngine;
using UnityEngine;

namespace BlackHole
{
    /// <summary>
    /// The human's hole, steered by the stick.
    /// </summary>
    public class Player : BasePlayer
    {
        protected override void Update()
        {
            base.Update();
            if (!IsGameStart || IsDead)
            {
                return;
            }
            var move = new Vector3(Input.GetAxis("Horizontal"), 0, Input.GetAxis("Vertical"));
            transform.position += move * MoveSpeed * Time.deltaTime;
        }

        protected override void UpLevel()
        {
            base.UpLevel();
            EventControl.Dispatch(this, MesgEvent.Game_HoleUp);
        }

        public override void IsKilled(BasePlayer player)
        {
            base.IsKilled(player);
            EventControl.Dispatch(this, MesgEvent.Game_IsDead, player);
        }
    }
}
