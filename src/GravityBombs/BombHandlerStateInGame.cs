/*
 * In-game bomb handler state. It takes the hint handler in Start and forwards each Update to it,
 * and End drops the reference so later Update calls do nothing.
 */
using UnityEngine;

namespace GravityBombs {
    public class BombHandlerStateInGame : BombHandlerState {

        private GravityBombHintHandler hintHandler;

        public BombHandlerStateType GetStateType() {
            return BombHandlerStateType.IN_GAME;
        }

        public void Start( GravityBombHandler bombHandler ) {
            hintHandler = bombHandler.GetBombHintHandler();
        }

        public void Update( GravityBombHandler bombHandler ) {
            if( hintHandler != null ) {
                hintHandler.Update(bombHandler);
            }
        }

        public void End( GravityBombHandler bombHandler ) {
            hintHandler = null;
        }
    }
}
