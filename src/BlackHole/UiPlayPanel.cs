/*
 * Adds a UiPlayMediator on Awake, then passes PlayerPool's players to it every frame so the
 * leaderboard rows refresh.
 */
using KEngine;
using KEngine.UI;

namespace BlackHole
{
    public class UiPlayPanel : UiPanel
    {
        private UiPlayMediator _mediator;
        public override void Awake()
        {
            base.Awake();
            _mediator = gameObject.AddComponent<UiPlayMediator>();
        }
        public override void Update()
        {
            base.Update();
            _mediator.UpdatePlayersScore(PlayerPool.GetPlayers());
        }
    }
}
