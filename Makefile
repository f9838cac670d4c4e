# Build, test and run MELLETRA on Linux: .NET SDK builds the net48 projects, Mono runs them.
export MONO_IOMAP := all
SHELL := /bin/bash

RUN_DIR := $(CURDIR)/.run

.PHONY: build test services stop clean

build:
	dotnet build tests/MELLETRA.Tests.csproj

# Starts what the tests need, runs them, always stops what it started and keeps the tests' status.
test: build
	$(MAKE) --no-print-directory services || { $(MAKE) --no-print-directory stop; exit 1; }; \
	dotnet test --no-build tests/MELLETRA.Tests.csproj; status=$$?; \
	$(MAKE) --no-print-directory stop; exit $$status

# The REST backend stand-in on localhost:5050 (its log in .run/server.log).
services:
	mkdir -p $(RUN_DIR)
	node stubs/server/server.js > $(RUN_DIR)/server.log 2>&1 & echo $$! > $(RUN_DIR)/server.pid
	@for i in $$(seq 50); do (echo > /dev/tcp/127.0.0.1/5050) 2>/dev/null && exit 0; sleep 0.2; done; echo "server stand-in did not start"; exit 1

stop:
	-@for f in $(RUN_DIR)/*.pid; do [ -f "$$f" ] && kill `cat $$f` 2>/dev/null; rm -f "$$f"; done; true

clean:
	rm -rf src/bin src/obj stubs/bin stubs/obj tests/bin tests/obj $(RUN_DIR)
