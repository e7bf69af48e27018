using Xunit;

// Das Programm hält seinen Zustand in statischen Feldern (Global, Parser, Zwischenablage): Tests nacheinander
[assembly: CollectionBehavior(DisableTestParallelization = true)]
