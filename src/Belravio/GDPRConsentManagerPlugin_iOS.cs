/*
 * iOS version of the consent plugin, calling an Objective-C manager linked into the app through
 * __Internal P/Invoke. The constructor creates the native manager and a weak GCHandle to itself.
 * Both pointers are passed on calls so native code can hand the handle back to static callbacks
 * marked MonoPInvokeCallback, as ahead-of-time compilation needs. Those callbacks turn the handle
 * back into the instance and run its stored EEA callback or its queued completions. The finalizer
 * releases the native manager and frees the handle.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;

namespace Belravio
{
    public class GDPRConsentManagerPlugin_iOS : GDPRConsentManagerPlugin
    {
        private IntPtr csInstancePtr = IntPtr.Zero;
        private IntPtr objcInstancePtr = IntPtr.Zero;
        /// <summary>
        /// Holds one pending EEA request only; calling GetEEAStatus again before the answer
        /// replaces the earlier callback.
        /// </summary>
        private Action<EEAStatus> getEEAStatusCallback;
        /// <summary>
        /// Completions added by ShowConsentDialog, all run together by the next dialog close.
        /// </summary>
        private List<Action> onCompleteActions = new List<Action>();

        [DllImport("__Internal", EntryPoint = "_belravio_gdpr_createManager")]
        private static extern IntPtr _belravio_gdpr_createManager();

        [DllImport("__Internal", EntryPoint = "_belravio_gdpr_getEEAStatus")]
        private static extern void _belravio_gdpr_getEEAStatus(IntPtr objcInstancePtr, IntPtr csInstancePtr, getEEAStatusCallbackInvokerDelegate invoker);

        [DllImport("__Internal", EntryPoint = "_belravio_gdpr_getSavedData")]
        private static extern IntPtr _belravio_gdpr_getSavedData(IntPtr objcInstancePtr);

        [DllImport("__Internal", EntryPoint = "_belravio_gdpr_getPrivacyValue")]
        private static extern int _belravio_gdpr_getPrivacyValue(IntPtr savedData, string privacyType);

        [DllImport("__Internal", EntryPoint = "_belravio_gdpr_showConsentDialog")]
        private static extern void _belravio_gdpr_showConsentDialog(IntPtr objcInstancePtr, IntPtr csInstancePtr, string jsonStr, string appName, onCompleteInvokerDelegate invoker);

        [DllImport("__Internal", EntryPoint = "_belravio_gdpr_cancelGetEEAStatus")]
        private static extern void _belravio_gdpr_cancelGetEEAStatus(IntPtr objcInstancePtr);

        [DllImport("__Internal", EntryPoint = "_belravio_gdpr_release")]
        private static extern IntPtr _belravio_gdpr_release(IntPtr objcInstancePtr);

        public GDPRConsentManagerPlugin_iOS()
        {
            // The handle is weak, so it does not keep this object alive; once the owner drops it
            // the finalizer runs and frees the handle and the native manager.
            this.csInstancePtr = (IntPtr)GCHandle.Alloc(this, GCHandleType.Weak);
            this.objcInstancePtr = _belravio_gdpr_createManager();
        }

        [AOT.MonoPInvokeCallback(typeof(getEEAStatusCallbackInvokerDelegate))]
        private static void getEEAStatusCallbackInvoker(IntPtr csInstancePtr, int eeaStatus)
        {
            var instancePtr = (GCHandle)csInstancePtr;
            var target = instancePtr.Target as GDPRConsentManagerPlugin_iOS;
            target.getEEAStatusCallback(((EEAStatus)eeaStatus));
            // Cleared after the call, so each stored callback is used once.
            target.getEEAStatusCallback = null;
        }

        [AOT.MonoPInvokeCallback(typeof(onCompleteInvokerDelegate))]
        private static void onCompleteInvoker(IntPtr csInstancePtr)
        {
            var instancePtr = (GCHandle)csInstancePtr;
            var target = instancePtr.Target as GDPRConsentManagerPlugin_iOS;
            // Empties the list, then runs every completion queued since the last close, so one that
            // opens the dialog again keeps its new completion for the next close.
            var actions = new List<Action>(target.onCompleteActions);
            target.onCompleteActions.Clear();
            actions.ForEach(a => a());
        }

        ~GDPRConsentManagerPlugin_iOS()
        {
            // Each pointer is reset to Zero after release, so the finalizer releases it at most
            // once.
            if (this.objcInstancePtr != IntPtr.Zero)
            {
                _belravio_gdpr_release(this.objcInstancePtr);
                this.objcInstancePtr = IntPtr.Zero;
            }

            if (this.csInstancePtr != IntPtr.Zero)
            {
                ((GCHandle)this.csInstancePtr).Free();
                this.csInstancePtr = IntPtr.Zero;
            }
        }

        public void GetEEAStatus(Action<EEAStatus> callback)
        {
            // Stored before the native call so an answer delivered during that call already finds
            // it.
            this.getEEAStatusCallback = callback;
            _belravio_gdpr_getEEAStatus(this.objcInstancePtr, this.csInstancePtr, getEEAStatusCallbackInvoker);
        }

        public void ShowConsentDialog(Action onComplete = null)
        {
            if (onComplete != null)
            {
                onCompleteActions.Add(onComplete);
            }

            // The privacy JSON and product name are sent on every call, so config changes apply to
            // the next dialog.
            _belravio_gdpr_showConsentDialog(this.objcInstancePtr, this.csInstancePtr, AppConfig.Instance.PrivacySetting.PrivacyJson, Application.productName, onCompleteInvoker);
        }

        public void CanceGetEEAStatus()
        {
            _belravio_gdpr_cancelGetEEAStatus(this.objcInstancePtr);
        }

        public Dictionary<PrivacyType, PrivacyStatus> GetSavedData()
        {
            IntPtr savedDataInstance = _belravio_gdpr_getSavedData(this.objcInstancePtr);
            // Zero means nothing has been saved yet; the null returned is what GDPRConsentManager
            // treats as no stored choices.
            if (savedDataInstance == IntPtr.Zero)
            {
                return null;
            }

            Dictionary<PrivacyType, PrivacyStatus> dict = new Dictionary<PrivacyType, PrivacyStatus>();

            foreach (PrivacyType type in Enum.GetValues(typeof(PrivacyType)))
            {
                // Each status is looked up by enum name and cast, so native codes must match
                // PrivacyStatus values.
                int status = _belravio_gdpr_getPrivacyValue(savedDataInstance, type.ToString());
                dict[type] = (PrivacyStatus)status;
            }

            // The native saved-data object is released only after every type has been read.
            _belravio_gdpr_release(savedDataInstance);

            return dict;
        }

        /// <summary>
        /// Signatures must match the function pointer types the native side calls, or the callback
        /// receives wrong arguments.
        /// </summary>
        private delegate void getEEAStatusCallbackInvokerDelegate(IntPtr csInstancePtr, int eeaStatus);

        private delegate void onCompleteInvokerDelegate(IntPtr csInstancePtr);
    }
}
