using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Runtime.InteropServices;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Configuration;
using Grunt.Api.Models;

namespace Dratanor.Oak.Core.Templates;

using IConfiguration = Dratanor.Oak.Core.Configuration.IConfiguration;

/// <summary>
/// In-memory implementation of <see cref="ITemplateRepository"/>, backed by a
/// single list swapped under a lock. Templates are not persisted across
/// restarts. Owners are filtered on the way out according to the three feature
/// flags — cloud and local templates and the WebAssets owner — which are kept
/// up to date by configuration subscriptions that live exactly as long as this
/// instance and are stopped by disposing it. <see cref="IBatchedTemplateRepository.BatchUpdate"/>
/// wraps a group of mutations and emits a single change notification at the end.
/// </summary>
public sealed class InMemoryTemplateRepository : ITemplateRepository, IDisposable, IBatchedTemplateRepository
{
    /// <summary>
    /// The raw, unfiltered backing list and its change notifications. The
    /// feature-filtered view is a projection of this stream.
    /// </summary>
    private readonly BehaviorSubject<FunctionalList<ITemplateOwner>> _ownersSubject;

    /// <summary>
    /// The feature-flag subscriptions, owned for the instance's lifetime and
    /// disposed with it.
    /// </summary>
    private readonly IDisposable _subscription;
    /// <summary>
    /// Guards _owners, _batchDepth and _ownersChanged together. The three flag fields are written
    /// outside it.
    /// </summary>
    private readonly object _ownersSync = new();

    private FunctionalList<ITemplateOwner> _owners;

    /// <summary>
    /// Nesting depth of the active batch update — an owner swap inside the
    /// batch is recorded but not emitted, so projection consumers never observe
    /// an intermediate state.
    /// </summary>
    /// <remarks>Read and written under <see cref="_ownersSync"/>.</remarks>
    private int _batchDepth;

    /// <summary>
    /// Set by an owner swap inside a batch update; the batch end emits the final
    /// swap of the batch exactly once. Read and written under <see cref="_ownersSync"/>.
    /// </summary>
    private bool _ownersChanged;

    /// <summary>
    /// Whether cloud-owned templates are visible through the filtered view. Written
    /// by the flag subscription, read when filtering.
    /// </summary>
    private bool _cloudTemplatesEnabled;

    /// <summary>
    /// Whether local templates are visible through the filtered view. Written by the
    /// flag subscription, read when filtering.
    /// </summary>
    private bool _localTemplatesEnabled;

    /// <summary>
    /// Whether WebAssets-owned templates are visible through the filtered view.
    /// Written by the flag subscription, read when filtering.
    /// </summary>
    private bool _webAssetsEnabled;

    public InMemoryTemplateRepository(
        FunctionalList<ITemplateOwner> initialOwners,
        IConfiguration configuration)
    {
        _owners = initialOwners;
        // Seeded with the initial list so a new subscriber gets the current owners at once.
        _ownersSubject = new BehaviorSubject<FunctionalList<ITemplateOwner>>(initialOwners);
        // Each flag stays false until its observable produces a value, and while false that owner
        // kind is filtered out.
        _subscription = StableCompositeDisposable.Create(new[]
        {
            configuration.IsEnabledObservable("TemplatesCloud").Subscribe(x => _cloudTemplatesEnabled = x),
            configuration.IsEnabledObservable("TemplatesLocal").Subscribe(x => _localTemplatesEnabled = x),
            configuration.IsEnabledObservable("WebAssets").Subscribe(x => _webAssetsEnabled = x)
        });
    }

    /// <summary>
    /// The current list of owners, filtered by the feature flags.
    /// </summary>
    public FunctionalList<ITemplateOwner> CurrentOwners => GetOwners(GetAllOwners());

    /// <summary>
    /// The flags are read at each emission. A flag change alone emits nothing, so subscribers see
    /// it only on the next owner change.
    /// </summary>
    public IObservable<FunctionalList<ITemplateOwner>> Owners =>
        _ownersSubject.Select(x => GetOwners(x));

    /// <summary>
    /// Computes the new backing list from the current one and swaps it in under the lock, so no
    /// concurrent change is lost, and emits it, unless a batch update is active, in
    /// which case the emission is deferred to the end of the batch. A null result leaves the
    /// list as it is and emits nothing.
    /// </summary>
    private void SetOwners(Func<FunctionalList<ITemplateOwner>, FunctionalList<ITemplateOwner>?> update)
    {
        FunctionalList<ITemplateOwner> owners;
        lock (_ownersSync)
        {
            if (update(_owners) is not { } updated) return;
            owners = updated;
            _owners = owners;
            if (_batchDepth > 0)
            {
                _ownersChanged = true;
                return;
            }
        }

        // Emitted outside the lock so subscriber callbacks never run while it is held.
        _ownersSubject.OnNext(owners);
    }

    /// <summary>
    /// Filters the backing list by the feature flags: <c>TemplatesCloud</c> gates
    /// <see cref="CloudTemplateOwner"/> instances whose <c>OwnerType</c> is neither
    /// <see cref="OwnerType.LocalTemplateOwner"/> nor <see cref="OwnerType.WebAssets"/>;
    /// <c>TemplatesLocal</c> gates <see cref="LocalTemplateOwner"/> instances;
    /// <c>WebAssets</c> gates <see cref="CloudTemplateOwner"/> instances with
    /// <c>OwnerType == OwnerType.WebAssets</c>.
    /// </summary>
    private FunctionalList<ITemplateOwner> GetOwners(FunctionalList<ITemplateOwner> allOwners)
    {
        if (!_cloudTemplatesEnabled)
        {
            // A CloudTemplateOwner whose OwnerType is LocalTemplateOwner passes this filter. The
            // local filter checks for the LocalTemplateOwner type, so no flag hides that owner.
            allOwners = allOwners.Filter(x => x is not CloudTemplateOwner { OwnerType: not OwnerType.LocalTemplateOwner and not OwnerType.WebAssets });
        }

        if (!_localTemplatesEnabled)
        {
            allOwners = allOwners.Filter(x => x is not LocalTemplateOwner);
        }

        if (!_webAssetsEnabled)
        {
            allOwners = allOwners.Filter(x => x is not CloudTemplateOwner { OwnerType: OwnerType.WebAssets });
        }

        return allOwners;
    }

    public void AddOrUpdate(ITemplateOwner templateOwner)
    {
        SetOwners(owners =>
        {
            // Matches by Id. A match is replaced in place, and otherwise the owner is appended at the
            // end.
            var existing = owners.FirstOrDefault(x => x.Id == templateOwner.Id);
            return existing != null
                ? owners.Replace(existing, templateOwner)
                : owners.Add(templateOwner);
        });
    }

    public void AddOrUpdate(ITemplateSourceCrate source)
    {
        SetOwners(owners =>
        {
            var owner = owners.Where(x => x.Id.Equals(source.TemplateOwnerId)).FirstOrDefault();
            // A local crate gets a LocalTemplateOwner that already holds it, so the key lookup below
            // finds it and replaces it with itself. Any other crate gets an empty UnknownTemplateOwner
            // and is added below.
            if (owner == null)
            {
                owner = source is LocalTemplateSourceCrate
                    ? new LocalTemplateOwner(FunctionalList.Create<ITemplateSourceCrate>(ImmutableCollectionsMarshal.AsImmutableArray(new ITemplateSourceCrate[] { source })))
                    : new UnknownTemplateOwner(source.TemplateOwnerId, FunctionalList<ITemplateSourceCrate>.Empty);
                owners = owners.Add(owner);
            }

            var matching = owner.Crates.Where(x => x.Key.Equals(source.Key)).FirstOrDefault();

            var updatedOwner = matching != null
                ? owner.WithCrates(owner.Crates.Replace(matching, source))
                : owner.WithCrates(owner.Crates.Add(source));

            // This also covers a newly created owner, because it was added to owners above.
            return owners.Replace(owner, updatedOwner);
        });
    }

    public void Remove(ICrateKey key)
    {
        // Owners left with no crates stay in the list. The swap and emission happen even when no
        // crate matched.
        SetOwners(owners => owners
            .Map(owner => owner.WithCrates(owner.Crates.Filter(crate => !crate.Key.Equals(key)))));
    }

    public void Remove(ITemplateOwner owner)
    {
        SetOwners(owners => owners.Remove(owner));
    }

    void IBatchedTemplateRepository.BatchUpdate(Action<ITemplateRepository> update)
    {
        if (update is null) throw new ArgumentNullException(nameof(update));

        // A depth counter rather than a flag, so nested batches emit only when the outermost one
        // ends.
        lock (_ownersSync) _batchDepth++;
        try
        {
            update(this);
        }
        finally
        {
            // This still runs when update throws. Changes already made stay in place and are
            // emitted.
            FunctionalList<ITemplateOwner>? changed = null;
            lock (_ownersSync)
            {
                _batchDepth--;
                // Only the final list of the batch is emitted, once, however many swaps happened.
                if (_batchDepth == 0 && _ownersChanged)
                {
                    _ownersChanged = false;
                    changed = _owners;
                }
            }

            // Emitted outside the lock, as in SetOwners.
            if (changed is not null) _ownersSubject.OnNext(changed);
        }
    }

    public void Dispose() => _subscription.Dispose();

    public FunctionalList<ITemplateOwner> GetAllOwners()
    {
        lock (_ownersSync) return _owners;
    }

    /// <summary>
    /// Contains no await, so it completes synchronously. Only the first owner holding the key is
    /// changed, and nothing is emitted when no crate matches.
    /// </summary>
    public async Task Rename(ICrateKey key, string displayName)
    {
        SetOwners(owners =>
        {
            FunctionalList<ITemplateOwner>? updated = null;
            foreach (var owner in owners)
            {
                ITemplateOwner? newOwner = null;
                foreach (var crate in owner.Crates)
                {
                    if (!crate.Key.Equals(key)) continue;
                    var renamed = crate.WithDisplayName(displayName);
                    newOwner = owner.WithCrates(owner.Crates.Replace(crate, renamed));
                }
                
                if (newOwner is null) continue;
                updated = owners.Replace(owner, newOwner);
                break;
            }
            
            return updated;
        });
    }

    public ITemplateSourceCrate? ResolveCrate(ICrateKey crateKey) =>
        GetAllOwners().SelectMany(x => x.Crates).Where(x => x.Key.Equals(crateKey)).FirstOrDefault();

    public ITemplateSourceCrate? ResolveCrate(ITemplatePointer templatePointer)
    {
        var crateKey = templatePointer.Source.CrateKey;
        return ResolveCrate(crateKey);
    }
}
