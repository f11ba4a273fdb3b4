using PedometerU.Tests;
using System;
using System.Collections;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

namespace PedometerU.Tests
{
    /// <summary>
    /// Shows the saved step count, adds new pedometer readings to it, caps it at stepsMax, and
    /// trades a full count for coins.
    /// </summary>
    public class StepCounter : MonoBehaviour
    {
        // Declaration
        public GameObject StepCounterPanel;
        public Text stepText;
        public Button buttonExchange;
        
        // Pedometer
        private Pedometer pedometer;
        private bool firstCbDone;

        //Steps conversion
        private int prevSteps_iOS = 0;
        private int prevSteps_Android = 0;
        private const int stepsMax = 2000;
        private const int coinAmount = 15;

        /// <summary>
        /// Method : Start
        /// This method is responsible to set up all the Step-Counter related function
        /// </summary>
        void Start()
        {
            // The exchange button is enabled only once the saved count has reached stepsMax.
            buttonExchange.interactable = DataManager.Instance.userdata.stepsCount < stepsMax ? false : true;
            stepText.text = DataManager.Instance.userdata.stepsCount.ToString();
            if (StepCounterPanel.activeSelf)
            {
                StepCounterPanel.SetActive(false);
            }
        
            // Created once here and disposed in OnDestroy, so every reading goes to OnStep.
            pedometer = new Pedometer(OnStep);
        }

        /// <summary>
        /// Method - OnStep
        /// This method is responsible to update the new step count
        /// </summary>
        void OnStep(int steps, double distance)
        {
            DataManager DM = DataManager.Instance;
            int stepCount = DM.userdata.stepsCount;
            
            // The first reading is added in full, and later ones add only the change since the
            // last reading. For example, readings 30 then 45 add 30 and then 15.
            if (!firstCbDone)
            {
                firstCbDone = true;
                stepCount += steps;
            }
            else
            {
                stepCount += steps - prevSteps_Android;
            }
            
            // This must be stored after the difference is taken, or the next reading would add
            // nothing.
            prevSteps_Android = steps;

            // Set maximum steps to count
            if (stepCount < stepsMax)
            {
                buttonExchange.interactable = false;
            }
            else 
            { 
                // Steps past the cap are dropped, not carried over to the next exchange.
                stepCount = stepsMax;
                buttonExchange.interactable = true;
            }

            stepText.text = stepCount.ToString();
            DM.userdata.stepsCount = stepCount;
            DM.userdata.lastStepsCount = pedometer.lastestSteps;
            DM.userdata.lastLoginTime = DateTime.Now.ToString();
            DM.SaveUserData();
        }


        /// <summary>
        /// DO NOTE IN USE ...
        /// </summary>
        private int LastStepsInitialization(string lastLoginTime)
        {
            // The text must match this invariant format exactly, or ParseExact throws
            // FormatException.
            DateTime mydate = DateTime.ParseExact(lastLoginTime, "MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture);
            int laststeps = DataManager.Instance.userdata.lastStepsCount;
          
            // Compares calendar dates only. A value saved on another day counts as zero steps.
            if (mydate.ToString("d") != DateTime.Now.ToString("d"))
            {
                laststeps = 0;
            }

            return laststeps;
        }

        /// <summary>
        /// Method 3  - OnExchangeSteps
        /// This method is to convert game inside steps counted from "real-life health data" to "coin" inventory,
        /// and save the user data
        /// </summary> 
        public void OnClickExchangeSteps()
        {
            DataManager DM = DataManager.Instance;
            
            // Above 1999 is the same as reaching stepsMax (2000).
            if (DM.userdata.stepsCount > 1999) {
                DM.userdata.stepsCount = 0;
                DM.userdata.coinCount += coinAmount;
                DM.SaveUserData();
            
                // Counts the display down from 2000 by 100 each step, which takes 20 waits of at
                // least 0.005 s and ends on 0.
                StartCoroutine(CountDownEffect(stepText, stepsMax));
            }

        }

        private IEnumerator CountDownEffect(Text text, int maximum)
        {
            int currentCount = maximum;
            float waitTime = 0.005f;
            while (currentCount > 0)
            {
                yield return new WaitForSeconds(waitTime);
                currentCount = currentCount - 100;
                text.text = currentCount.ToString();
            }
        }

        /// <summary>
        /// Method 4 - OnDestroy
        /// This method is responsible to stop Pedomter, which Start makes only once
        /// </summary>
        void OnDestroy()
        {
            pedometer.Dispose();
            pedometer = null;
        }
    }
}
