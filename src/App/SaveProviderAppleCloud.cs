/*
 * Save provider backed by iCloud key-value data through iCloudManager. Init subscribes to the
 * manager's events, starts it, and reports initialization success or failure from the result.
 * ReadSave waits for the next data-received event; WriteSave stores the bytes and calls back at
 * once. IsAvailable returns false, so this provider reports itself unavailable on every platform.
 */
using UnityEngine;
using DarkTonic.MasterAudio;
using System;
using LorvaTor;
using LorvaTor.Injection;

namespace App
{
    public class SaveProviderAppleCloud : SaveProvider
    {
        [Inject(false)]
        GameSocial social;

        public SaveProviderAppleCloud()
        {
        }

        public override bool IsAvailable()
        {
            return false;
        }

        public override void Init()
        {
            Injector.Inject(this);

            iCloudManager.OnCloudInitAction += OnCloudInitAction;
            iCloudManager.OnCloudDataReceivedAction += (data) => {};
            iCloudManager.OnStoreDidChangeExternally += (data) => {};
            ISN_Singleton<iCloudManager>.Instance.init();
        }

        void OnCloudInitAction(ISN_Result result)
        {
            if(result.IsSucceeded)
            {
                InitializationComplete(true);
            }
            else
            {
                InitializationComplete(false);
            }
        }

        public override void ReadSave(string key, Action<SaveProvider, byte[]> onRead)
        {
            // The handler is declared before it is assigned so the lambda can unsubscribe itself,
            // which makes it handle only one data event per request.
            Action<iCloudData> handler = null;
            handler = (data) => {
                iCloudManager.OnCloudDataReceivedAction -= handler;

                if(data.IsEmpty)
                {
                    // Empty iCloud data is passed on as null, the same "no save" result the file
                    // providers give.
                    onRead(this, null);
                }
                else
                {
                    onRead(this, data.bytesValue);
                }
            };
            
            iCloudManager.OnCloudDataReceivedAction += handler;
            ISN_Singleton<iCloudManager>.Instance.requestDataForKey(key);
        }

        public override void WriteSave(string key, byte[] bytes, Action<SaveProvider> onWrite = null)
        {
            ISN_Singleton<iCloudManager>.Instance.setData(key, bytes);
            // onWrite runs right after setData, without waiting for any confirmation from iCloud.
            if(onWrite != null)
                onWrite(this);
        }
    }
}
