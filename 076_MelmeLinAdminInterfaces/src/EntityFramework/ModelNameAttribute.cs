// Written for this build: the model marker that the context interfaces carry and DbContextFactory reads
// (ModelName is the name of the model's metadata resources, ContextType the context class to build).
using System;

namespace MelmeLin.Admin.Interfaces.EntityFramework
{
    [AttributeUsage(AttributeTargets.Interface | AttributeTargets.Class, AllowMultiple = false)]
    public class ModelNameAttribute : Attribute
    {
        public ModelNameAttribute(string modelName, Type contextType)
        {
            ModelName = modelName;
            ContextType = contextType;
        }

        public string ModelName { get; private set; }

        public Type ContextType { get; private set; }
    }
}
