/*
 * Links a player's sign-ins into one record. The primary provider authenticates first, then each
 * secondary provider in list order, each one waiting for the previous callback. The collected
 * identities go to a worker thread, where the state provider associates the primary identity
 * against a passbook of passports saved as JSON, and the outcome reaches the game's handler on the
 * main thread. A conflict carries a continuation: the game answers through
 * IdentityConflict.ContinueWith, and the new outcome runs through the same handling, so one
 * conflict can lead to another. Secondary identities are associated only after a primary
 * association succeeds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Alsanor.Lambda.Control.Monad;
using Alsanor.Lambda.Data;
using Alsanor.Foundation.Json;
using Alsanor.Foundation.IO;
using System.IO;
using Alsanor.ThreadSafe;

namespace Alsanor.Services.Identity
{
    /// <summary>
    /// Produced by the state provider when an association hits a conflict. ContinueWithDecision
    /// turns the game's yes/no choice into either a final result or a further conflict.
    /// </summary>
    public sealed class IdentityConflictWithContinuation
    {
        internal readonly ConflictType ConflictType;
        internal readonly Func<bool, Either<IdentityResult, IdentityConflictWithContinuation>> ContinueWithDecision;
        internal readonly Maybe<Passport> CurrentPassport;
        internal readonly Passport NewPassport;
        internal readonly Maybe<string> NewStateId;

        public IdentityConflictWithContinuation(ConflictType conflictType, Func<bool, Either<IdentityResult, IdentityConflictWithContinuation>> continueWithDecision, Maybe<Passport> currentPassport, Passport newPassport, Maybe<string> newStateId)
        {
            ConflictType = conflictType;
            ContinueWithDecision = continueWithDecision;
            CurrentPassport = currentPassport;
            NewPassport = newPassport;
            NewStateId = newStateId;
        }
    }

    /// <summary>
    /// Public face of a conflict for the game. It exposes the passports involved and resumes
    /// association through ContinueAssociations, which IdentityService sets so that its result
    /// handling runs again.
    /// </summary>
    public sealed class IdentityConflict
    {
        private readonly IdentityConflictWithContinuation _identityConflictWithContinuation;

        public IdentityConflict(IdentityConflictWithContinuation identityConflictWithContinuation, Action<Either<IdentityResult, IdentityConflictWithContinuation>> continueAssociations)
        {
            ContinueAssociations = continueAssociations;
            _identityConflictWithContinuation = identityConflictWithContinuation;
        }

        public Action<Either<IdentityResult, IdentityConflictWithContinuation>> ContinueAssociations { get; set; }

        public ConflictType ConflictType
        {
            get
            {
                return _identityConflictWithContinuation.ConflictType;
            }
        }

        public Maybe<Passport> CurrentPassport
        {
            get
            {
                return _identityConflictWithContinuation.CurrentPassport;
            }
        }

        public Passport NewPassport
        {
            get
            {
                return _identityConflictWithContinuation.NewPassport;
            }
        }

        public Maybe<string> NewStateId
        {
            get
            {
                return _identityConflictWithContinuation.NewStateId;
            }
        }

        /// <summary>
        /// Returns at once; the decision is computed and passed on from a worker thread.
        /// </summary>
        public void ContinueWith(Passport passport)
        {
            Scheduler.StartOnWorkerThread(() => ContinueWithAsync(passport));
        }
        
        public void ContinueWithAsync(Passport passport)
        {
            // Passport does not override Equals, so this is true only when the caller passes back
            // the NewPassport instance itself. A different object with the same fields gives
            // false.
            var partialMatch = NewPassport.Equals(passport);
            var result = _identityConflictWithContinuation.ContinueWithDecision(partialMatch);
            ContinueAssociations(result);
        }
    }

    public class Identity
    {
        public Dictionary<string, string> AuthenticationParams;
        public string AuthToken;
        public IIdentityProvider IdentityProvider;
        public Passport Passport;

        public static Identity None()
        {
            return new Identity();
        }
    }

    /// <summary>
    /// Wraps a provider so that the IdentityService constructor can tell the primary one apart by
    /// type; Id and Authenticate forward unchanged.
    /// </summary>
    public class PrimaryIdentityProvider : IIdentityProvider
    {
        private readonly IIdentityProvider _identityProvider;

        public PrimaryIdentityProvider(IIdentityProvider identityProvider)
        {
            _identityProvider = identityProvider;
        }

        public string Id
        {
            get
            {
                return _identityProvider.Id;
            }
        }

        public void Authenticate(AuthenticationResultHandler resultHandler)
        {
            _identityProvider.Authenticate(resultHandler);
        }
    }

    public class IdentityService
    {
        private readonly IStateProvider stateProvider;
        private readonly PassBook passbook;

        public IdentityService(IStateProvider sP, PrimaryIdentityProvider primaryIdentityProvider, List<IIdentityProvider> secondaryIdentityProviders, IdentityResultHandler makeGameHandleIdentityResult, string passbookDirectory)
        {
            PrimaryIdentityProvider = primaryIdentityProvider;
            SecondaryIdentityProviders = secondaryIdentityProviders;
            // The wrapping makes the game's handler run on the main thread, whichever thread
            // produced the result.
            MakeGameHandleIdentityResult = result =>
            {
                Scheduler.ExecuteOnMainThread(() => makeGameHandleIdentityResult(result));
            };
            PassbookDirectory = passbookDirectory;

            stateProvider = sP;
            // The passbook is read from disk during construction; a missing or unreadable file
            // gives an empty one.
            passbook = PassBook.LoadPassbook(PassbookDirectory);

        }

        private PrimaryIdentityProvider PrimaryIdentityProvider { get; set; }
        private List<IIdentityProvider> SecondaryIdentityProviders { get; set; }
        public IdentityResultHandler MakeGameHandleIdentityResult { get; private set; }
        private string PassbookDirectory { get; set; }

        public string PrimaryIdentityProviderId
        {
            get
            {
                return PrimaryIdentityProvider.Id;
            }
        }

        public void ValidateIdentities()
        {
            // If the primary sign-in fails, ValueOr(null) passes a null primary identity, and the
            // secondaries are still tried.
            PrimaryIdentityProvider.Authenticate(result =>
            {
                ReduceIdentityProviders(SecondaryIdentityProviders, result.ValueOr(null), new List<Identity>());
            });
        }

        /// <summary>
        /// Recurses once per provider from inside each callback, so authentication is sequential
        /// and completion comes later through AssociateIdentities, not through the return value.
        /// Only successful results are added to the shared list. For example, with providers A and
        /// B where A fails and B succeeds, validatedIdentities ends as [B]. An empty sequence
        /// associates immediately.
        /// </summary>
        private Unit ReduceIdentityProviders(IEnumerable<IIdentityProvider> providers, Identity primaryIdentity, List<Identity> validatedIdentities)
        {
            if (providers.Count() == 0)
            {
                AssociateIdentities(primaryIdentity, validatedIdentities);
                return Unit.Default;
            }

            providers.First().Authenticate(result =>
            {
                result.Map(r =>
                {
                    validatedIdentities.Add(r);
                    return Unit.Default;
                });

                ReduceIdentityProviders(providers.Skip(1), primaryIdentity, validatedIdentities);
            });
            return Unit.Default;
        }

        public void AssociateIdentities(Identity primaryIdentity, List<Identity> secondaryIdentitites)
        {
            // Hands the work to a worker thread and returns at once.
            Scheduler.StartOnWorkerThread(()=>AssociateIdentitiesAsync(primaryIdentity, secondaryIdentitites));
        }
        
        /// <summary>
        /// Runs synchronously on the calling thread. The passbook is saved after the primary
        /// association whatever its outcome, before the result is handled.
        /// </summary>
        public void AssociateIdentitiesAsync(Identity primaryIdentity, List<Identity> secondaryIdentitites)
        {
            Either<IdentityResult, IdentityConflictWithContinuation> associationResult = stateProvider.AssociatePrimaryIdentity(passbook, primaryIdentity);

            PassBook.SavePassbook(passbook, PassbookDirectory);
            MakeGameHandleIdentityResult(HandleAssociationResult(associationResult, secondaryIdentitites));
        }

        Either<IdentityResult, IdentityConflict> HandleAssociationResult(Either<IdentityResult, IdentityConflictWithContinuation> associationResult, List<Identity> secondaryIdentitites)
        {
            // Secondary identities are associated only on success, each against the same passbook,
            // with a save before and after the loop.
            if (associationResult.IsSuccess())
            {
                PassBook.SavePassbook(passbook, PassbookDirectory);

                foreach (var id in secondaryIdentitites)
                {
                    stateProvider.AssociateSecondaryIdentity(passbook, id);
                }
                PassBook.SavePassbook(passbook, PassbookDirectory);
            }

            // A success passes through unchanged. A conflict is wrapped so that resuming it feeds
            // the next outcome back into this method with the same secondary identities and
            // reports that outcome to the game.
            return associationResult.From
              ((Func<IdentityResult, Either<IdentityResult, IdentityConflict>>)Either.Success<IdentityResult, IdentityConflict>, 
                  identityResultAndContinuation => {
                    return Either.Failure<IdentityResult, IdentityConflict>(new IdentityConflict(identityResultAndContinuation, result => {
                        MakeGameHandleIdentityResult(HandleAssociationResult(result, secondaryIdentitites));
                        }));
                });
        }
    }

    /// <summary>
    /// Persists passports to one JSON file in the given directory, keyed by provider id, so it
    /// holds at most one passport per provider.
    /// </summary>
    public class PassBook
    {
        private static string FILE_NAME = "Alsanor.Identity.Passbook.json";
        public PassBook()
        {
            this.Identities = new Dictionary<string, Passport>();
        }
        
        /// <summary>
        /// Any exception from serializing or writing is caught and dropped, so callers get no sign
        /// of a failed save.
        /// </summary>
        public static void SavePassbook(PassBook passbook, string directory)
        {
            try
            {
                AtomicFile.WriteAllTextAtomic(Path.Combine(directory, PassBook.FILE_NAME), JSON.Serialize(passbook, false));
            }
            catch
            {
            }
        }

        public static PassBook LoadPassbook(string directory)
        {
            // The file is read only when this check returns true. Otherwise, or if deserialization
            // throws, an empty passbook is returned.
            if (AtomicFile.ExistsAndRecoverFromAtomicWrite(Path.Combine(directory, PassBook.FILE_NAME)))
            {
                try
                {
                    return JSON.Deserialize<PassBook>(File.ReadAllText(Path.Combine(directory,PassBook.FILE_NAME)));
                }
                catch
                {
                    return new PassBook();
                }
            }
            return new PassBook();
        }
        
        public Dictionary<string,Passport> Identities { get; set; }

        /// <summary>
        /// Overwrites any passport with the same ProviderId. For example, adding two google_play
        /// passports leaves only the second.
        /// </summary>
        public Unit Add(Passport passport)
        {
            Identities[passport.ProviderId] = passport;
            return Unit.Default;
        }
        
        public Unit Clear()
        {
            Identities.Clear ();
            return Unit.Default;
        }

        public Maybe<Passport> GetIdentityOf(string id)
        {
            return Identities.ContainsKey(id) ? Maybe.Just<Passport>(Identities[id]) : Maybe.Nothing<Passport>();
        }

        /// <summary>
        /// Matches by ProviderId alone, ignoring the user fields, and returns false when that
        /// provider has no entry.
        /// </summary>
        public bool Remove(Passport passport)
        {
            return Identities.Remove(passport.ProviderId);
        }
    }

    public class Passport
    {
        public string UserId;
        public string UserName;
        public string ProviderId;
    }
}
