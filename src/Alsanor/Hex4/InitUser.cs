/*
 * Injects dependencies into the shared ModelInstance, restores the user from the data saved on
 * disk, sets the initial-grant flags and only then hands the user and the save signal to the
 * Pitaya service, so that service receives the restored state.
 */
using UnityEngine;
using System;
using Alsanor.Lambda.Control.Monad;
using Pitaya;
using Alsanor.Foundation.Json;
using calmefen.Base;

namespace Alsanor.Hex4
{
    /**
     * Initializes user model,
     * loading and setting all available data
     */
    public class InitUser : strange.extensions.command.impl.Command
    {
        [Inject]
        public IUser user { set; get; }

        [Inject]
        public IUserDataService userDataService { get; set; }

        [Inject]
        public IEnergy energy { set; get; }

        [Inject]
        public Pitaya.Services.IPitayaService pitaya { get; set; }

        [Inject]
        public IActivityConfig activity { get; set; }

        [Inject]
        public SaveUserSignal saveUser { get; set; }

        [Inject]
        public ISettings settings { get; set; }

        public override void Execute()
        {
            injectionBinder.injector.Inject(ModelInstance.Instance);

            //load old saved data
            JSONNode savedData = null;
            try
            {
                // A failed load is logged and leaves savedData null, so the user is then set up as
                // new with 5 energy.
                savedData = userDataService.LoadFromDisk();
            }
            catch (Exception e)
            {
                Log.Error("INIT USER : Load from disk failed", e.Message);
            }



            //if old data exists, update local user model
            if (savedData != null)
            {
                try
                {
                    // If this throws, the error is logged with the serialized save, and the energy
                    // default is not applied, since that runs only when nothing was loaded.
                    user.UpdateLocal(savedData);
                }
                catch (Exception)
                {
                    Log.Error("INIT USER : Local user data corrupted", "savedData = " + JSON.Serialize(savedData));
                }
            }
            else
            {
                user.energy = 5;
            }

            // Both flags end up true after every run, whatever their earlier value.
            if (!user.hasReceivedInitialCurrency)
            {
                user.hasReceivedInitialCurrency = true;
            }

            if (!user.hasReceivedInitialExtraEnergy)
            {
                user.hasReceivedInitialExtraEnergy = true;
            }

            pitaya.InitUserDataContext(user, saveUser);
        }
    }
}
