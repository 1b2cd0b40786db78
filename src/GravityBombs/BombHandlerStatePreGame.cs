/*
 * Pre-game bomb handler state: it only reports PRE_GAME as its type, and its Start, Update and End
 * are empty.
 */
using UnityEngine;

namespace GravityBombs {
    public class BombHandlerStatePreGame : BombHandlerState {

        public BombHandlerStateType GetStateType() {
            return BombHandlerStateType.PRE_GAME;
        }

        public void Start( GravityBombHandler bHandler ) {
            
        }

        public void Update( GravityBombHandler bHandler ) {
            
        }

        public void End( GravityBombHandler bHandler ) {
            
        }
    }
}
