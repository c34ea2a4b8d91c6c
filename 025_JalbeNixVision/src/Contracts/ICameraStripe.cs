/*
 * One acquired stripe, as handed out by WaitForImage and GetStripeById.
 */
using System;

namespace JalbeNix.Vision.Contracts
{
    public interface ICameraStripe
    {
        IntPtr Data { get; }
        TimeSpan TimeStamp { get; }
        int ID { get; }

        void Unlock();

        void ToBitmap(string fileName);
    }
}
