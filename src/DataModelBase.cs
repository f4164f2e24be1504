/*
 * Base class for data models, with an empty virtual Reset hook that subclasses can override.
 */
using TelbeBex;

public class DataModelBase 
{
    public virtual void Reset()
    {

    }
}
