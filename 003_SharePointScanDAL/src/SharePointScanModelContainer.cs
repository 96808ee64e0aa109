[assembly: System.Data.Objects.DataClasses.EdmSchemaAttribute()]
[assembly: System.Data.Objects.DataClasses.EdmRelationshipAttribute("SharePointScanModel", "ExceptionRecognitionFile", "Exception", System.Data.Metadata.Edm.RelationshipMultiplicity.ZeroOrOne, typeof(SharePointScan.DAL.Exception), "RecognitionFile", System.Data.Metadata.Edm.RelationshipMultiplicity.Many, typeof(SharePointScan.DAL.RecognitionFile))]

namespace SharePointScan.DAL
{
    using System;
    using System.Data.EntityClient;
    using System.Data.Objects;

    public partial class SharePointScanModelContainer : ObjectContext
    {
        public SharePointScanModelContainer() : base("name=SharePointScanModelContainer", "SharePointScanModelContainer")
        {
        }

        public SharePointScanModelContainer(string connectionString) : base(connectionString, "SharePointScanModelContainer")
        {
        }

        public SharePointScanModelContainer(EntityConnection connection) : base(connection, "SharePointScanModelContainer")
        {
        }

        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Entity.Design.EntityClassGenerator", "4.0.0.0")]
        public ObjectSet<RecognitionFile> RecognitionFileSet
        {
            get
            {
                if ((_RecognitionFileSet == null))
                {
                    _RecognitionFileSet = base.CreateObjectSet<RecognitionFile>("RecognitionFileSet");
                }
                return _RecognitionFileSet;
            }
        }
        private ObjectSet<RecognitionFile> _RecognitionFileSet;

        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Entity.Design.EntityClassGenerator", "4.0.0.0")]
        public ObjectSet<Exception> ExceptionSet
        {
            get
            {
                if ((_ExceptionSet == null))
                {
                    _ExceptionSet = base.CreateObjectSet<Exception>("ExceptionSet");
                }
                return _ExceptionSet;
            }
        }
        private ObjectSet<Exception> _ExceptionSet;

        public void AddToRecognitionFileSet(RecognitionFile recognitionFile)
        {
            base.AddObject("RecognitionFileSet", recognitionFile);
        }

        public void AddToExceptionSet(Exception exception)
        {
            base.AddObject("ExceptionSet", exception);
        }
    }
}
