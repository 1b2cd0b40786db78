/*
 * Post-game bomb handler state: it only reports POST_GAME, and its Start, Update and End do
 * nothing.
 */
using UnityEngine;

namespace GravityBombs {
    public class BombHandlerStatePostGame : BombHandlerState {

        public BombHandlerStateType GetStateType() {
            return BombHandlerStateType.POST_GAME;
        }

        public void Start( GravityBombHandler bHandler ) {

        }

        public void Update( GravityBombHandler bHandler ) {

        }

        public void End( GravityBombHandler bHandler ) {

        }
    }
}
