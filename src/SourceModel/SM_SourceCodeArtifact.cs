/*
 * Base of named model elements; the name is set at construction and only read afterwards.
 */
namespace SourceModel
{
    public abstract class SM_SourceCodeArtifact
    {
        protected string _name;

        protected SM_SourceCodeArtifact(string name)
        {
            _name = name;
        }

        public string GetName()
        {
            return _name;
        }
    }
}
