@ECHO OFF
REM Runs the preprocessor batch file that CLMonitoringProjectItem writes (%1) and returns its exit code.
CALL %1
EXIT /B %ERRORLEVEL%
