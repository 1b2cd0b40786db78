namespace PLServices.Data {
    /// <summary>
    /// Merges the local copy of a module's data with another copy by the module's own rule.
    /// </summary>
    public abstract class DataMergerAbstract<T> {
        public T Merge(T localValue, T remoteValue) {
            return ProcessMerge(localValue, remoteValue);
        }

        protected abstract T ProcessMerge(T localValue, T remoteValue);
    }
}
