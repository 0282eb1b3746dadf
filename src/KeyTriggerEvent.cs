/*
 * Runs inspector-configured UnityEvents when their keys are pressed while a collider is inside
 * this object's trigger. Any entering collider sets ZONE and any leaving one clears it.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

[Serializable]
    public class KeyAction
    {
        public KeyCode key;
        public UnityEvent action;
    }

    public class KeyTriggerEvent : MonoBehaviour
    {
        public bool ZONE = false;
        public string tagName;
        public KeyAction[] keyBindings;

        void Update()
        {
            // Several bindings can fire in one frame if their keys go down together.
            foreach (var binding in keyBindings)
            {
                if (Input.GetKeyDown(binding.key) && ZONE)
                {
                    binding.action.Invoke();                    
            }
        }
    }
        private void OnTriggerEnter(Collider other)
        {
            ZONE = true;
        }
        private void OnTriggerExit(Collider other)
        {
            ZONE = false;
        }
    
}
