/*
 * A singleton that defines three integer Leanplum variables and tracks whether their values have
 * arrived. LoadLeanplumVariables defines the variables once. On a call made while IsInitiated is
 * false, it subscribes to VariablesChanged and starts Leanplum; on a later call after initiation,
 * it forces a content update instead. Each callback sets IsInitiated to true. Before a forced
 * update IsInitiated is reset to false, so callers can poll it to learn when fresh values have
 * arrived.
 */
using LeanplumSDK;
using UnityEngine;

namespace Assets.Game.scripts.Analitycs
{
    public class LeanplumHelper
    {
        private bool _isVariablesDefined;
        public Var<int> ConfigCategory;
        public Var<int> QuestsCategory;
        public Var<int> LockitCategory;

        private LeanplumHelper()
        {
            IsInitiated = false;
            Debug.Log("LeanplumHelper()");
        }

        public bool IsInitiated { get; private set; }

        public static LeanplumHelper Instance { get; private set; }

        /// <summary>
        /// The static constructor creates the only instance, because the instance constructor is
        /// private.
        /// </summary>
        static LeanplumHelper()
        {
            Instance = new LeanplumHelper();
        }

        private void OnLeanplumOnVariablesChanged()
        {
            IsInitiated = true;

            LogDebugInfoWithStringBefore("OnLeanplumOnVariablesChanged()");
            // Unsubscribes after the first notification, so later variable changes do not run this
            // handler again.
            Leanplum.VariablesChanged -= OnLeanplumOnVariablesChanged;
        }

        private void OnLeanplumForceContentUpdate()
        {
            IsInitiated = true;
            LogDebugInfoWithStringBefore("OnLeanplumForceContentUpdate()");
        }

        public void LoadLeanplumVariables()
        {
            Debug.Log("ConfigCategory loading initiated");

            // This guard makes sure Var.Define runs only on the first call, even though the method
            // may be called again to refresh values.
            if (!_isVariablesDefined)
            {
                ConfigCategory = Var.Define("ConfigCategory", 0);
                QuestsCategory = Var.Define("QuestsCategory", 0);
                LockitCategory = Var.Define("LockitCategory", 0);

                _isVariablesDefined = true;
            }

            if (IsInitiated)
            {
                IsInitiated = false;
                Debug.Log("Leanplum.ForceContentUpdate()");
                Leanplum.ForceContentUpdate(OnLeanplumForceContentUpdate);
            }
            else
            {
                Leanplum.VariablesChanged += OnLeanplumOnVariablesChanged;
                Leanplum.Start();
            }
        }

        public void LogDebugInfoWithStringBefore(string infoString)
        {
            // Reads .Value from all three variables, so it must only run after
            // LoadLeanplumVariables has defined them.
            Debug.LogFormat("{0}. "
                            + "ConfigCategory: '{1}', "
                            + "QuestsCategory: '{2}', "
                            + "LockitCategory: '{3}', "
                , infoString,
                ConfigCategory.Value,
                QuestsCategory.Value,
                LockitCategory.Value
            );
        }
    }
}
