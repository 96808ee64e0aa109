/*
 * An Entity Framework 4 entity for one row of RecognitionFileSet. It holds a web URL, a file
 * reference and a library title, plus a nullable RecognitionResult and DateRecognition. Each
 * setter wraps its assignment in ReportPropertyChanging and ReportPropertyChanged so the
 * ObjectContext's change tracking sees it. CreateRecognitionFile fills the four non-nullable
 * properties in one call. Exception is not a column but a navigation property through the
 * ExceptionRecognitionFile relationship, reached via the RelationshipManager.
 */
namespace SharePointScan.DAL
{
    using System;
    using System.Data.Objects.DataClasses;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;

    [Serializable()]
    [EdmEntityTypeAttribute(NamespaceName="SharePointScanModel", Name="RecognitionFile")]
    [DataContractAttribute(IsReference=true)]
    public class RecognitionFile : EntityObject
    {
        private int _Id;
        private string _WebUrl;
        private string _FileRef;
        private string _LibraryTitle;
        private Nullable<bool> _RecognitionResult;
        private Nullable<DateTime> _DateRecognition;

        /// <summary>
        /// Sets only the non-nullable properties, so RecognitionResult, DateRecognition and
        /// Exception stay unset. A null string here throws in its setter, because each string
        /// setter calls SetValidValue with isNullable false.
        /// </summary>
        public static RecognitionFile CreateRecognitionFile(int id, string webUrl, string fileRef, string libraryTitle)
        {
            RecognitionFile recognitionFile = new RecognitionFile();
            recognitionFile.Id = id;
            recognitionFile.WebUrl = webUrl;
            recognitionFile.FileRef = fileRef;
            recognitionFile.LibraryTitle = libraryTitle;
            return recognitionFile;
        }

        /// <summary>
        /// Id is the entity key. Changing it on an entity the context already tracks makes Entity
        /// Framework throw from ReportPropertyChanging.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public int Id
        {
            get { return _Id; }
            set
            {
                // The Changing/Changed pair must surround the assignment: the context records the
                // original value on Changing and marks the property modified on Changed.
                ReportPropertyChanging("Id");
                _Id = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("Id");
            }
        }

        [EdmScalarPropertyAttribute(IsNullable=false)]
        [DataMemberAttribute()]
        public string WebUrl
        {
            get { return _WebUrl; }
            set
            {
                ReportPropertyChanging("WebUrl");
                _WebUrl = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("WebUrl");
            }
        }

        [EdmScalarPropertyAttribute(IsNullable=false)]
        [DataMemberAttribute()]
        public string FileRef
        {
            get { return _FileRef; }
            set
            {
                ReportPropertyChanging("FileRef");
                _FileRef = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("FileRef");
            }
        }

        [EdmScalarPropertyAttribute(IsNullable=false)]
        [DataMemberAttribute()]
        public string LibraryTitle
        {
            get { return _LibraryTitle; }
            set
            {
                ReportPropertyChanging("LibraryTitle");
                _LibraryTitle = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("LibraryTitle");
            }
        }

        /// <summary>
        /// The model marks this property nullable, so SetValidValue accepts null here, unlike for
        /// the string columns.
        /// </summary>
        [EdmScalarPropertyAttribute(IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<bool> RecognitionResult
        {
            get { return _RecognitionResult; }
            set
            {
                ReportPropertyChanging("RecognitionResult");
                _RecognitionResult = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("RecognitionResult");
            }
        }

        [EdmScalarPropertyAttribute(IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<DateTime> DateRecognition
        {
            get { return _DateRecognition; }
            set
            {
                ReportPropertyChanging("DateRecognition");
                _DateRecognition = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("DateRecognition");
            }
        }

        /// <summary>
        /// Skipped by XML and SOAP serialization but kept as a data member. Both accessors read or
        /// write Value on the EntityReference for this relationship, so setting it changes the
        /// relationship the context tracks. The assembly attribute on the container allows zero or
        /// one Exception per many RecognitionFiles.
        /// </summary>
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("SharePointScanModel", "ExceptionRecognitionFile", "Exception")]
        public Exception Exception
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Exception>("SharePointScanModel.ExceptionRecognitionFile", "Exception").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Exception>("SharePointScanModel.ExceptionRecognitionFile", "Exception").Value = value;
            }
        }
    }
}
