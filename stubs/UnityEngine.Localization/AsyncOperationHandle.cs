// Stand-in for UnityEngine.ResourceManagement.AsyncOperations.AsyncOperationHandle<T> (Unity Addressables): an operation that is already complete.
using System.Collections;

namespace UnityEngine.ResourceManagement.AsyncOperations
{
    public struct AsyncOperationHandle<TObject> : IEnumerator
    {
        public AsyncOperationHandle(TObject result) { Result = result; }

        public TObject Result { get; }

        object IEnumerator.Current => null;
        /// <summary>
        /// Never waits, unlike the Addressables handle.
        /// </summary>
        bool IEnumerator.MoveNext() => false;
        void IEnumerator.Reset() { }
    }
}
