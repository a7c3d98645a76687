/*
 * Reports a bot to the food controller as found only while it is dead and the player is inside its
 * trigger. It reports the bot as lost when the player leaves a dead bot's trigger, or whenever the
 * component is disabled. Eaten forwards to the first non-null bot reference.
 */
using UnityEngine;

namespace VallaTra.Game
{
    public class EatableBot : MonoBehaviour {
        const string TAG = "Player";

        public AnimalBot anBot;
        public AnimalBotCoward cowBot;
        public AnimalBotPeasful peBot;

        /// <summary>
        /// Both flags are cleared in OnEnable, so a pooled bot starts alive and untouched.
        /// </summary>
        bool dead, playerInTrigger;


        void OnEnable () {
            dead = false;
            playerInTrigger = false;
        }
        void OnDisable () {
            GameState.instance.foodController.FoodLost (this);
            playerInTrigger = false;
        }

        void OnTriggerEnter(Collider other){
            // Contains, not equality, so any tag that includes Player counts.
            if(other.tag.Contains(TAG))
            {
                playerInTrigger = true;
                if(dead){
                    GameState.instance.foodController.FoodFound(this);
                }
            }
        }
        void OnTriggerExit(Collider other){
            if(other.tag.Contains(TAG))
            {
                playerInTrigger = false;
                if(dead){
                    GameState.instance.foodController.FoodLost(this);
                }
            }
        }
        public void Eaten(){
            if(anBot!=null){
                anBot.Eaten();
            }
            else if(cowBot!=null){
                cowBot.Eaten ();
            }
            else if(peBot!=null){
                peBot.Eaten ();
            }
        }
        public void Dead(){
            dead = true;
            // The player may already be inside the trigger, and OnTriggerEnter will not fire
            // again, so Dead reports the food at once.
            if(playerInTrigger){
                GameState.instance.foodController.FoodFound(this);
            }
        }
    }
}
