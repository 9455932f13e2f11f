/// <summary>
/// Base distributor whose overridable getFor answers false for every position.
/// </summary>
public class ResourceDistributor {
    public ResourceDistributor() {
    }

    public virtual bool getFor(Vector3i v) {
        return false;
    }
}
