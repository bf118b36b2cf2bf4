#!/bin/sh
# Stand-in for the updater program that Program.cs starts: records in its working folder that it ran.
echo ran >> updater-ran
