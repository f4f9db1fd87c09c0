using UnityEngine;

namespace Assets.LanraRa.Utilities.Pulls
{
    // A pool of copies of one prototype: hands out stored copies again instead of creating new ones.
    public interface IObjectsPull
    {
        bool IsInstantiateed { get; }

        void InstanitePull(IPullableObject objectPrototype);

        void InstanitePull(IPullableObject objectPrototype, int preinstancesCount);

        void InstanitePull(IPullableObject objectPrototype, int preinstancesCount, MonoBehaviour courutineStarter);

        IPullableObject GetInstance();

        void PushInstance(IPullableObject instance);

        void ClearPull();
    }
}
