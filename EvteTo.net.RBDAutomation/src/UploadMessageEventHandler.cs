/*
 * Delegate signatures for upload status text and for upload start and completion; completion
 * carries the response bytes and any WebException.
 */
using System;
using System.Net;

namespace EvteTo.net.RBDAutomation
{
   public delegate void UploadMessageEventHandler(String Message);
   public delegate void UploadDataCompletedEventHandler(object sender,
       string fileName, byte[] responseArray, WebException ex);

   public delegate void UploadDataStartedEventHandler(object sender,
      string fileName);
}
