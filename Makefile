# Build, test and run MELLETRA on Linux: .NET SDK builds the net48 projects, Mono runs them.
export MONO_IOMAP := all
SHELL := /bin/bash

RUN_DIR := $(CURDIR)/.run

.PHONY: build test run services stop clean

build: node_modules/.package-lock.json
	dotnet build tests/MELLETRA.Tests.csproj

# The web libraries src/Properties/Resources.resx embeds: installed again only when the lock file changes.
node_modules/.package-lock.json: package.json package-lock.json
	npm ci

# Starts what the tests need, runs them, always stops what it started and keeps the tests' status.
test: build
	$(MAKE) --no-print-directory services || { $(MAKE) --no-print-directory stop; exit 1; }; \
	dotnet test --no-build tests/MELLETRA.Tests.csproj; status=$$?; \
	$(MAKE) --no-print-directory stop; exit $$status

# The program from its output folder, the services running (needs a display: `xvfb-run -a make run`).
# After it ends, waits until no mono process has run in that folder for 3 s (the updater applying
# a.zip and starting the program again), then stops the services.
OUT_DIR := $(CURDIR)/src/bin/Debug
mono_in_out_dir = (for p in /proc/[0-9]*; do [ "$$(readlink $$p/cwd 2>/dev/null)" = "$(OUT_DIR)" ] && grep -qa mono $$p/cmdline && exit 0; done; exit 1)
run: build
	$(MAKE) --no-print-directory services || { $(MAKE) --no-print-directory stop; exit 1; }; \
	(cd $(OUT_DIR) && mono MELLETRA.exe); status=$$?; \
	idle=0; while [ $$idle -lt 3 ]; do sleep 1; if $(mono_in_out_dir); then idle=0; else idle=$$((idle + 1)); fi; done; \
	$(MAKE) --no-print-directory stop; exit $$status

# Waits until something listens on the given local port.
wait_port = for i in $$(seq 100); do (echo > /dev/tcp/127.0.0.1/$(1)) 2>/dev/null && exit 0; sleep 0.2; done; echo "nothing on port $(1)"; exit 1

stubs/server/node_modules: stubs/server/package-lock.json
	cd stubs/server && npm ci --no-audit --no-fund
	touch $@

# Azurite (the Azure blob service emulator) on localhost:10000, its data in .run/azurite, cleared
# each time; then the REST backend stand-in on localhost:5050 (its log in .run/server.log).
services: stubs/server/node_modules
	rm -rf $(RUN_DIR)/azurite && mkdir -p $(RUN_DIR)/azurite
	stubs/server/node_modules/.bin/azurite-blob --blobHost 127.0.0.1 --blobPort 10000 --location $(RUN_DIR)/azurite \
		--skipApiVersionCheck --loose > $(RUN_DIR)/azurite.log 2>&1 & echo $$! > $(RUN_DIR)/azurite.pid
	@$(call wait_port,10000)
	node stubs/server/server.js > $(RUN_DIR)/server.log 2>&1 & echo $$! > $(RUN_DIR)/server.pid
	@$(call wait_port,5050)

# Stops what services started: TERM, then KILL for one that has not ended within 5 s.
stop:
	-@for f in $(RUN_DIR)/*.pid; do [ -f "$$f" ] || continue; p=`cat $$f`; kill $$p 2>/dev/null; \
		for i in $$(seq 10); do kill -0 $$p 2>/dev/null || break; sleep 0.5; done; kill -9 $$p 2>/dev/null; rm -f "$$f"; done; true

clean:
	rm -rf src/bin src/obj stubs/bin stubs/obj stubs/Updater/bin stubs/Updater/obj tests/bin tests/obj $(RUN_DIR)
