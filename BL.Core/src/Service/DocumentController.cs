/*
 * Tracks the documents currently under control, keyed by hash code, and stamps each registration
 * with a rising counter. DocumentContainer holds its document through a WeakReference, so tracking
 * a document does not keep it alive, and IsAlive and Document report whether it has been
 * collected. Reads and writes of documentList happen under documentListLock. AddToControl
 * registers a document or refreshes its stamp, CheckIfControlled reports whether a document is
 * tracked and alive, and the removal methods drop entries and dispose the documents.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BL.Core.Interface;

namespace BL.Core.Service
{
    // A Document's Container
    [System.Runtime.Serialization.DataContract(IsReference = true)]
    public class DocumentContainer
    {
        [System.Runtime.Serialization.DataMember]
        public DocMode DocMode;
        [System.Runtime.Serialization.DataMember]
        public WeakReference DocRefer;
        [System.Runtime.Serialization.DataMember]
        public int AccIndicator;

        public DocumentContainer(IBLDocument doc, int accIndicator)
        {
            // DocMode is copied once here. A later AddToControl for the same document refreshes
            // only AccIndicator.
            this.DocMode = doc.DocMode;
            this.DocRefer = new WeakReference(doc);
            this.AccIndicator = accIndicator;
        }

        public IBLDocument Document
        {
            get
            {
                // If the target is collected between the IsAlive test and the Target read, Target
                // is null and the `as` cast still yields null.
                if (this.DocRefer.IsAlive)
                    return (this.DocRefer.Target as IBLDocument);
                else
                    return null;
            }
        }

        public bool IsAlive
        {
            get
            {
                if (this.DocRefer.IsAlive)
                    return true;
                else
                    return false;
            }
        }
    }


    // Document 管理控制器
    public class DocumentController
    {
        // 当前，每个BLDocument约11K Byte，max为2个configuration，每个configuration约120个set
        public const int maxNumOfConfiguration = 2;
        public const int maxNumOfSet = 100;

        // 通过 Document HashCode, 获取Key
        private int GetDocKey(IBLDocument doc)
        {
            // Two distinct documents with equal hash codes map to the same key and so share one
            // container.
            return doc.GetHashCode();
        }

        // Document List
        private IDictionary<int, DocumentContainer> documentList = new Dictionary<int, DocumentContainer>();
        public object documentListLock = new object();

        // 进入计数器，每次加1，用于每次操作的时间顺序判断
        public int accIndicator = 0;
        private int AccIndicator
        {
            get
            {
                // Each read increments the counter. On reaching Int32.MaxValue it resets to 0 and
                // is then incremented, so the values run from 1 to Int32.MaxValue. The only reads
                // shown happen inside documentListLock.
                if (accIndicator >= Int32.MaxValue)
                {
                    accIndicator = 0;
                }
                accIndicator++;
                return accIndicator;
            }
        }

        public void AddToControl(IBLDocument doc)
        {
            DocumentContainer docContainer = null;
            int docKey = GetDocKey(doc);
            lock (documentListLock)
            {
                // An already tracked document keeps its container and only gets a fresh indicator.
                if (documentList.Keys.Contains(docKey))
                {
                    docContainer = documentList[docKey] as DocumentContainer;
                    docContainer.AccIndicator = AccIndicator;
                }
                else
                {
                    docContainer = new DocumentContainer(doc, AccIndicator);
                    documentList.Add(docKey, docContainer);
                }
            }
        }

        public void RemoveFromControlAndDispose(IBLDocument doc)
        {
            if (doc == null)
                return;

            int docKey = GetDocKey(doc);
            lock (documentListLock)
            {
                // Only the dictionary update is locked. Dispose and the forced collection run
                // after the lock is released.
                if (documentList.Keys.Contains(docKey))
                {
                    documentList.Remove(docKey);
                }
            }

            // 此时来dispose
            (doc as BLDocument).Dispose();
            // Forces a full collection and waits for finalizers, so this call blocks until pending
            // finalizers finish.
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }

        public void DisposeAllDocument()
        {
            lock (documentListLock)
            {
                // The keys are copied first because RemoveFromControlAndDispose removes entries
                // while the loop runs. Re-entering documentListLock from the same thread is
                // allowed, because Monitor locks are reentrant.
                IList<int> docKeyList = documentList.Keys.ToList();

                foreach (int docKey in docKeyList)
                {
                    IBLDocument doc = documentList[docKey].Document;
                    if (doc != null)
                    {
                        this.RemoveFromControlAndDispose(doc);
                    }
                }

                // Also drops the entries whose documents were already collected, which the loop
                // skipped because Document returned null.
                documentList.Clear();
            }
        }

        public bool CheckIfControlled(IBLDocument doc)
        {
            int docKey = GetDocKey(doc);
            lock (documentListLock)
            {
                // A tracked key whose document has been collected counts as not controlled.
                if (documentList.Keys.Contains(docKey))
                {
                    // 还活着即可
                    return documentList[docKey].IsAlive;
                }
            }

            return false;
        }
    }
}
