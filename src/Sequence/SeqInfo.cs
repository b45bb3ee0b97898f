/*
 * Holds one sequence's id, its builder, its ISequence instance and an optional extra object, each
 * raising a change notification when set.
 */
using Aurora.Api;
using Aurora.View;

namespace AuroraUIComponent.Sequence
{
    public class SeqInfo : NotifyPropertyChangedBase
    {
        private string _SeqId;
        public string SeqId
        {
            get => _SeqId;
            set { SetProperty(ref _SeqId, value); }
        }
        private ISequence _ISeq;
        public ISequence ISeq
        {
            get => _ISeq;
            set { SetProperty(ref _ISeq, value); }
        }
        private SequenceBuilder _SeqBuilder;
        public SequenceBuilder SeqBuilder
        {
            get => _SeqBuilder;
            set { SetProperty(ref _SeqBuilder, value); }
        }
        private object _SeqObj;
        public object SeqObj
        {
            get => _SeqObj;
            set { SetProperty(ref _SeqObj, value); }
        }


        public SeqInfo(string id, SequenceBuilder builder)
        {
            SeqId = id;
            SeqBuilder = builder;
        }
        /// <summary>
        /// The three-argument form also stores obj; neither constructor sets ISeq.
        /// </summary>
        public SeqInfo(string id, SequenceBuilder builder, object obj) : this(id, builder)
        {
            SeqObj = obj;
        }
    }
}
