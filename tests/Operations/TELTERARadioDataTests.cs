/*
 * Builds a minimal TELTERA document through the shared document factory and converts it with the
 * TELTERA radio data transporter. The test checks that the radio record's ModelNumber field lands
 * on the entity model's radio. Dispose frees every document the shared factory holds after each
 * test.
 */
using System.Collections.Generic;
using BL.Core.Interface;
using BL.Core.Service;
using BL.RadioDataOperation;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;
using Xunit;

namespace Security.Tests.Operations
{
    /// <summary>
    /// The TELTERA radio data plug-in: its sync map carries the radio record's own fields into the entity model.
    /// </summary>
    public class TELTERARadioDataTests : System.IDisposable
    {
        private readonly IDocumentFactory factory = DocumentFactorySingleTon.Factory;

        public void Dispose()
        {
            factory.DisposeAllDocument();
        }

        [Fact]
        public void TheRadioRecordsModelNumberReachesTheEntityModelsRadio()
        {
            // Sets and fields are added between BeginConstructDocument and BeginEditDocument,
            // records are appended before editing begins, and values are set only after it.
            IBLDocument doc = factory.CreateBLDocument(DocMode.CPS, ProductFamily.TELTERA);
            factory.BeginConstructDocument(doc);
            IRecSet radios = ElementFactorySingleton.Factory.CreateRecSet("Radios", 1, 1);
            radios.RecSetType = SetType.TopSet;
            doc.Root.AddChild(radios);
            radios.AddChild(ElementFactorySingleton.Factory.CreateField("StringField", "ModelNumber"));
            radios.AppendRecordsWiChildSet(1);
            factory.BeginEditDocument(doc);
            doc.CurRadio.GetField<IStrField>("ModelNumber").Value = "HK2155A";

            // The pair's key is the entity radio; the codeplug half is not checked here.
            KeyValuePair<Radio, Codeplug> emRadio = RadioDataTransporter.CreateInstance(PACType.TELTERA).BLDocument2EntityModel(doc);

            Assert.IsType<TELTERARadio>(emRadio.Key);
            Assert.Equal("HK2155A", emRadio.Key.ModelNumber);
        }
    }
}
