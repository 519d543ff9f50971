using System;
using System.Collections.Generic;
using System.IO;
using DalnoVan.Common.ExceptionHandling;
using DalnoVan.Interfaces;
using DalnoVan.Known.Objects.Framework;
using Xunit;

namespace OnlineBackupClient.Tests
{
    public class FrameworkTests
    {
        private class Hidden
        {
            private Hidden()
            {
            }
        }

        [Fact]
        public void SingletonAndManagerShareOneInstanceMadeThroughAPrivateConstructor()
        {
            Assert.Same(Singleton<Hidden>.Instance, SingletonManager.Get<Hidden>());
        }

        [Fact]
        public void ExceptionGoesToHandlerOfItsTypeOrBaseTypeElseToDefault()
        {
            var seen = new List<string>();
            ExceptionHandler.DefaultExceptionHandler = (e, m, a) => seen.Add("default:" + m);
            ExceptionHandler.Catcher.Register(typeof(IOException), (e, m, a) => seen.Add("io:" + m));

            ExceptionHandler.Catch(new IOException(), "a");
            ExceptionHandler.Catch(new FileNotFoundException(), "b");
            ExceptionHandler.Catch(new InvalidOperationException(), "c");

            Assert.Equal(new[] { "io:a", "io:b", "default:c" }, seen);
        }

        private class Observer : IObserver
        {
            public readonly List<string> Modes = new List<string>();
            public bool DetachOnUpdate;

            public void Update(ISubject subject, string mode, object data)
            {
                Modes.Add(mode + ":" + data);
                if (DetachOnUpdate)
                {
                    subject.Detach(this);
                }
            }
        }

        [Fact]
        public void SubjectNotifiesObserversAndAllowsDetachWhileNotifying()
        {
            INotifier subject = new Subject("test");
            var first = new Observer { DetachOnUpdate = true };
            var second = new Observer();
            subject.Attach(first);
            subject.Attach(second);

            subject.Notify("mode", 1);
            subject.Notify("other", 2);

            Assert.Equal(new[] { "mode:1" }, first.Modes);
            Assert.Equal(new[] { "mode:1", "other:2" }, second.Modes);
        }
    }
}
